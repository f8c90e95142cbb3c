/*
 * Base for unit AI. It caches the NavMeshAgent, stats manager, animator and the scene's
 * GameControllerScript. After a sleep delay, every physics step it sets the agent speed and calls
 * OnUpdate. Subclasses extend OnStart and OnUpdate and call the base versions to keep this setup.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(UnitStatsManager))]
[RequireComponent(typeof(StatsBoxScript))]
public class AIBasic : MonoBehaviour
{
    public float moveSpeed = 0f;
    [HideInInspector] public NavMeshAgent navMeshAgent;
    [HideInInspector] public GameControllerScript controllerScript;
    [HideInInspector] public UnitStatsManager statsManager;
    [HideInInspector] public Animator animator;

    public float sleepTime = 1; //時間過半後開啟AI
    [HideInInspector] public float moveSpeedMultiplier = 1f; //改變移動速度乘數
    public virtual void OnStart(){
        navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        // Warp places the agent on the navmesh at its current spot, and a destination equal to
        // that spot keeps it standing until an AI gives it somewhere to go.
        navMeshAgent.Warp(transform.position);
        navMeshAgent.SetDestination(transform.position);
        statsManager = gameObject.GetComponent<UnitStatsManager>();

        // Needs an object tagged GameController that carries a GameControllerScript in the scene.
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
        animator = gameObject.GetComponent<Animator>();
    }
    public virtual void OnUpdate(){
    }
    private void Start() {
        OnStart();
    }
    void FixedUpdate()
    {
        // sleepTime counts down with physics time, and no AI logic runs until it drops to zero or
        // below.
        if (sleepTime > 0) {
            sleepTime -= Time.deltaTime;
            return;
        }

        if (!!navMeshAgent) {
            // Negative multipliers are clamped to 0, so the agent halts instead of getting a
            // negative speed. For example, moveSpeed 4 with a multiplier of 0.5 gives speed 2.
            navMeshAgent.speed = moveSpeed * Mathf.Max(moveSpeedMultiplier, 0);
        }

        OnUpdate();
    }
}
