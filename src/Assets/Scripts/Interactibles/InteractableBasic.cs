/*
 * Base component for world objects the player can use. Start looks up the objects tagged
 * GameController and CrossScene, scales the gold price by level, then calls the OnStart hook.
 * Trigger enter and exit track one nearby Player, and Update passes it to InteractAuto every frame
 * it stays inside, then calls OnUpdate. Interact handles key presses: it records the player in
 * encounteredPlayer and dispatches to one of four virtual handlers. Subclasses override those
 * handlers and the hooks.
 */
using UnityEngine;

public class InteractableBasic : MonoBehaviour
{
    public string identifyingName;
    public int price;
    public int priceBlue;
    public int priceHp;
    public bool isShopping; // default = false

    [HideInInspector] public GameObject encounteredPlayer;
    [HideInInspector] public GameControllerScript controllerScript;
    [HideInInspector] public CrossSceneScript crossScene;
    public Vector3 centerPosOffset;

    private GameObject nearbyPlayer;
    public float farDistance = 1.5f;

    private void Start()
    {
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
        crossScene = GameObject.FindWithTag("CrossScene").GetComponent<CrossSceneScript>();
        ScalePrice();

        OnStart();
    }

    /// <summary>
    /// Raises only the gold price, by a quarter of its base per level past the first, truncated to
    /// int. Price 10 at levelID 3 gives 10 × 1.5 = 15; at levelID 2 it gives 12.5, stored as 12.
    /// crossScene must already be set, which Start does.
    /// </summary>
    void ScalePrice()
    {
        price = (int)(price * (1 + (crossScene.levelID - 1) * (1f / 4f)));
    }

    private void Update()
    {
        if (nearbyPlayer)
        {
            InteractAuto(nearbyPlayer);
        }

        OnUpdate();
    }

    #region Interactions

    public void Interact(GameObject player, InteractTypes interactType)
    {
        // Presses are ignored while the controller reports a pause; if no controller was found,
        // the check is skipped.
        if (controllerScript && controllerScript.isPaused) return;

        // The handlers read encounteredPlayer, so it is set before the dispatch.
        encounteredPlayer = player;

        switch (interactType)
        {
            case InteractTypes.E:
                InteractE();
                break;
            case InteractTypes.HoldingE:
                InteractHoldingE();
                break;
            case InteractTypes.G:
                InteractG();
                break;
            case InteractTypes.HoldingG:
                InteractHoldingG();
                break;
        }
    }

    public virtual void InteractE() { }

    public virtual void InteractHoldingE() { }

    public virtual void InteractG() { }

    public virtual void InteractHoldingG() { }

    public virtual void InteractAuto(GameObject player) { }

    public virtual void OnStart() { }

    public virtual void OnUpdate() { }

    #endregion

    #region On Trigger Events

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            nearbyPlayer = other.gameObject;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Any Player leaving clears the tracked player, even if another one is still inside.
            nearbyPlayer = null;
        }
    }

    #endregion

}
