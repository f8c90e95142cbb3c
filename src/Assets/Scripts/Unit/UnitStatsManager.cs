/*
 * Holds one unit's coins, hp, armor, mana and critical chance and mirrors them in a
 * StatsBoxScript: the shared HUD box for the player, or the unit's own box for AI. The
 * cost/income, hurt/heal and max-change methods each update a field and push it to that box. A
 * negative amount is routed to the opposite method. Hurt drains armor before hp, restarts the
 * armor-regeneration delay, and at zero hp credits the killer and runs Death. Every frame, Update
 * regenerates armor and RefreshEffect toggles buff effects and icons. InitialAddress must run
 * before anything that touches the controller or the box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

[RequireComponent(typeof(StatsBoxScript))]
public class UnitStatsManager : MonoBehaviour
{
    /// <summary>
    /// Tells DamageTextScript how to style a number; this class passes only hp and armor.
    /// </summary>
    public enum DamageType { hp, armor, shield };
    public enum BuffType { none, burning, stunning, poisonous, freezing };

    public int playerID;
    /// <summary>
    /// The methods below keep each current value within 0..max and update the HUD. Assigning these
    /// fields directly does neither until RefreshUIStats is called.
    /// </summary>
    public int blueCoin, goldCoin, maxHp, currentHp, maxArmor, currentArmor, maxMana, currrentMana;
    public float criticalChance;
    public float shootFrequency = 1f;
    /// <summary>
    /// armorRegePerS is the armor points restored per second once regeneration runs. armorRegeCd is
    /// the delay in seconds after a hit before it starts.
    /// </summary>
    public float armorRegePerS, armorRegeCd;
    public bool isAI;
    /// <summary>
    /// When set, Hurt returns true at once, before even the regeneration delay is restarted.
    /// </summary>
    public bool immortal;
    public bool hideDamageText;
    /// <summary>
    /// effectScale is the local scale given to effects parented to the unit. effectUIOffsetY,
    /// multiplied by the unit's y scale, lifts buff icons above its position.
    /// </summary>
    public Vector3 effectScale;
    public float effectUIOffsetY;
    public bool hideEffect;
    /// <summary>
    /// On death, orgEntity is hidden and fragment, if set, is shown. debrisTime is how many seconds
    /// pass before the whole object is destroyed.
    /// </summary>
    public GameObject orgEntity, fragment;
    public float debrisTime;

    // 对应buff的特效实体
    GameObject shieldEffectEntity;
    /// <summary>
    /// The effects are children of this unit, but the *UIEntity icons are parented to the in-game
    /// canvas, so Death has to destroy them itself.
    /// </summary>
    GameObject burningEffectEntity;
    GameObject burningUIEntity;
    GameObject stunnedUIEntity;
    GameObject poisonedEffectEntity;
    GameObject poisonedUIEntity;
    GameObject frozenEffectEntity;
    GameObject knightEffectEntity;

    private GameControllerScript controllerScript;

    /// <summary>
    /// Drop prefabs taken from the controller; their component values set how many pickups a death
    /// produces.
    /// </summary>
    private GameObject manaOrb, goldCoinDrop;
    private StatsBoxScript statsBoxScript;

    /// <summary>
    /// armorRegeCdTick counts down the post-hit delay. armorRegeTick counts down to the next armor
    /// point.
    /// </summary>
    private float armorRegeTick, armorRegeCdTick;

    /// <summary>
    /// Once true, ArmorAutoRege and RefreshEffect stop doing anything.
    /// </summary>
    private bool isDead;

    // Start is called before the first frame update
    void Start()
    {
        InitialAddress();
    }

    // Update is called once per frame
    void Update()
    {
        ArmorAutoRege();
        RefreshEffect();
        if (Input.GetKeyDown(KeyCode.F) && !isAI)
        {
            // Player-only F key: the relative change brings maxHp to exactly 100 (for example 150
            // plus -50), and Heal then fills hp up to that cap.
            UpdateMaxHp(100 - maxHp);
            Heal(100);
        }
    }
    
    /// <summary>
    /// Resolves the controller by its tag, picks the stats box (the HUD box for the player, this
    /// object's own box for AI), and caches the drop prefabs. RefreshEffect is called last because
    /// it needs the controller.
    /// </summary>
    public void InitialAddress()
    {
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
        if (!isAI)
        {
            statsBoxScript = controllerScript.statsBox.GetComponent<StatsBoxScript>();
        }
        else
        {
            statsBoxScript = GetComponent<StatsBoxScript>();
        }

        manaOrb = controllerScript.manaOrb;
        goldCoinDrop = controllerScript.goldCoin;

        RefreshEffect();
    }

    /// <summary>
    /// Sends every stat to the box, for use after fields were changed without the methods below, as
    /// in SetToInitStats.
    /// </summary>
    public void RefreshUIStats()
    {
        statsBoxScript.UpdateBlue(blueCoin);
        statsBoxScript.UpdateGold(goldCoin);
        statsBoxScript.UpdateMaxHp(maxHp);
        statsBoxScript.UpdateHp(currentHp);
        statsBoxScript.UpdateMaxArmor(maxArmor);
        statsBoxScript.UpdateArmor(currentArmor);
        statsBoxScript.UpdateMaxMana(maxMana);
        statsBoxScript.UpdateMana(currrentMana);
    }

    /// <summary>
    /// Runs every frame. For each buff it creates any missing effect or icon object, then shows it
    /// only while a matching Buff component is found under the unit and hideEffect is off.
    /// </summary>
    public void RefreshEffect()
    {
        if (isDead) return; // Death has removed the effects and their icons
        // The shield effect exists only for AI units and shows only while currentArmor is above 0.
        if (!shieldEffectEntity && isAI)
        {
            shieldEffectEntity = Instantiate(controllerScript.shieldEffect, transform.position, transform.rotation);
            shieldEffectEntity.transform.SetParent(transform);
            shieldEffectEntity.transform.localScale = effectScale;
        }
        if (shieldEffectEntity && currentArmor > 0 && isAI && !hideEffect && !isDead)
        {
            shieldEffectEntity.SetActive(true);
        }
        else if (shieldEffectEntity)
        {
            shieldEffectEntity.SetActive(false);
        }

        if (!burningEffectEntity)
        {
            burningEffectEntity = Instantiate(controllerScript.burningEffect, transform.position, transform.rotation);
            burningEffectEntity.transform.SetParent(transform);
            burningEffectEntity.transform.localScale = effectScale;
        }
        if (!burningUIEntity)
        {
            // Icons live on the in-game canvas at scale 1, and WorldUI positions them from
            // worldPos rather than through the hierarchy.
            burningUIEntity = Instantiate(controllerScript.burningUI, transform.position, transform.rotation);
            burningUIEntity.transform.SetParent(controllerScript.ingameInterface.transform);
            burningUIEntity.transform.localScale = Vector3.one;
        }
        // Without includeInactive, GetComponentsInChildren counts only active Buff components on
        // this object or its children. Several stacked burns still show a single effect.
        BuffBurning[] burnings = GetComponentsInChildren<BuffBurning>();
        if (burningUIEntity && burnings.Length > 0 && !hideEffect && !isDead)
        {
            burningEffectEntity.SetActive(true);
            burningUIEntity.SetActive(true);
            // The anchor follows the unit every frame, raised by effectUIOffsetY times the unit's
            // y scale: an offset of 2 at scale 1.5 puts it 3 units up.
            burningUIEntity.GetComponent<WorldUI>().worldPos = transform.position + Vector3.up * effectUIOffsetY * transform.localScale.y;
        }
        else if (burningUIEntity)
        {
            burningEffectEntity.SetActive(false);
            burningUIEntity.SetActive(false);
        }

        if (!stunnedUIEntity)
        {
            stunnedUIEntity = Instantiate(controllerScript.stunnedUI, transform.position, transform.rotation);
            stunnedUIEntity.transform.SetParent(controllerScript.ingameInterface.transform);
            stunnedUIEntity.transform.localScale = Vector3.one;
        }
        BuffStunned[] stuns = GetComponentsInChildren<BuffStunned>();
        // The stunned icon is shown for AI units only.
        if (stunnedUIEntity && stuns.Length > 0 && isAI && !hideEffect && !isDead)
        {
            stunnedUIEntity.SetActive(true);
            stunnedUIEntity.GetComponent<WorldUI>().worldPos = transform.position + Vector3.up * effectUIOffsetY * transform.localScale.y;
        }
        else if (stunnedUIEntity)
        {
            stunnedUIEntity.SetActive(false);
        }

        if (!poisonedEffectEntity)
        {
            poisonedEffectEntity = Instantiate(controllerScript.poisonedEffect, transform.position, transform.rotation);
            poisonedEffectEntity.transform.SetParent(transform);
            poisonedEffectEntity.transform.localScale = effectScale;
        }
        if (!poisonedUIEntity)
        {
            poisonedUIEntity = Instantiate(controllerScript.poisonedUI, transform.position, transform.rotation);
            poisonedUIEntity.transform.SetParent(controllerScript.ingameInterface.transform);
            poisonedUIEntity.transform.localScale = Vector3.one;
        }
        BuffPoisoned[] poisoneds = GetComponentsInChildren<BuffPoisoned>();
        if (poisonedUIEntity && poisoneds.Length > 0 && !hideEffect && !isDead)
        {
            poisonedEffectEntity.SetActive(true);
            poisonedUIEntity.SetActive(true);
            poisonedUIEntity.GetComponent<WorldUI>().worldPos = transform.position + Vector3.up * effectUIOffsetY * transform.localScale.y;
        }
        else if (poisonedUIEntity)
        {
            poisonedEffectEntity.SetActive(false);
            poisonedUIEntity.SetActive(false);
        }

        if (!frozenEffectEntity)
        {
            frozenEffectEntity = Instantiate(controllerScript.frozenEffect, transform.position, transform.rotation);
            frozenEffectEntity.transform.SetParent(transform);
            frozenEffectEntity.transform.localScale = effectScale;
        }
        BuffFrozen[] frozenes = GetComponentsInChildren<BuffFrozen>();
        if (frozenEffectEntity && frozenes.Length > 0 && !hideEffect && !isDead)
        {
            frozenEffectEntity.SetActive(true);
        }
        else if (frozenEffectEntity)
        {
            frozenEffectEntity.SetActive(false);
        }

        // The knight effect is created and shown for the player only.
        if (!knightEffectEntity && !isAI)
        {
            knightEffectEntity = Instantiate(controllerScript.knightEffect, transform.position, transform.rotation);
            knightEffectEntity.transform.SetParent(transform);
            knightEffectEntity.transform.localScale = effectScale;
        }
        BuffKnight[] knights = GetComponentsInChildren<BuffKnight>();
        if (knightEffectEntity && knights.Length > 0 && !hideEffect && !isDead)
        {
            knightEffectEntity.SetActive(true);
        }
        else if (knightEffectEntity)
        {
            knightEffectEntity.SetActive(false);
        }

        // Collects the icons that are actually showing, always in burning, stunned, poisoned
        // order, so they can be laid out side by side.
        List<GameObject> activeUIs = new List<GameObject>();
        if (burningUIEntity && burningUIEntity.activeInHierarchy)
        {
            activeUIs.Add(burningUIEntity);
        }
        if (stunnedUIEntity && stunnedUIEntity.activeInHierarchy)
        {
            activeUIs.Add(stunnedUIEntity);
        }
        if (poisonedUIEntity && poisonedUIEntity.activeInHierarchy)
        {
            activeUIs.Add(poisonedUIEntity);
        }

        // Spreads the visible icons horizontally in pixels: one is centred, two sit at -16 and
        // +16, and three at -31, 0 and +31.
        switch (activeUIs.Count)
        {
            case 0:
                break;
            case 1:
                activeUIs[0].GetComponent<WorldUI>().anchoredPosOffset = Vector3.zero;
                break;
            case 2:
                activeUIs[0].GetComponent<WorldUI>().anchoredPosOffset = Vector3.left * 16;
                activeUIs[1].GetComponent<WorldUI>().anchoredPosOffset = Vector3.right * 16;
                break;
            case 3:
                activeUIs[0].GetComponent<WorldUI>().anchoredPosOffset = Vector3.left * 31;
                activeUIs[1].GetComponent<WorldUI>().anchoredPosOffset = Vector3.zero;
                activeUIs[2].GetComponent<WorldUI>().anchoredPosOffset = Vector3.right * 31;
                break;
        }
    }

    /// <summary>
    /// The UpdateMax* calls add to the current maxima, so the result equals the UnitInitStats
    /// values only when the maxima start at 0. For example, maxHp 0 plus 100 gives 100, but a prior
    /// 50 would give 150. The Heal, HealArmor and RegeMana calls then fill each current value to
    /// its cap.
    /// </summary>
    public void SetToInitStats()
    {
        UnitInitStats unitInitStats = GetComponent<UnitInitStats>();
        UpdateMaxHp(unitInitStats.maxHp);
        Heal(unitInitStats.maxHp);
        UpdateMaxArmor(unitInitStats.maxArmor);
        HealArmor(unitInitStats.maxArmor);
        UpdateMaxMana(unitInitStats.maxMana);
        RegeMana(unitInitStats.maxMana);
        UpdateCriticalChance(unitInitStats.criticalChance);
        RefreshUIStats();

        // The starting weapon is granted by a coroutine after the stats are set.
        StartCoroutine(DelayInitWeaponCoro());
    }

    // 延迟添加初始武器
    private IEnumerator DelayInitWeaponCoro()
    {
        // Waits 0.5 s, then clones the initWeapon prefab and has this unit pick it up through an E
        // interaction.
        yield return new WaitForSeconds(0.5f);

        GameObject initWeapon = Instantiate(GetComponent<UnitInitStats>().initWeapon);
        initWeapon.GetComponent<InteractableBasic>().Interact(gameObject, InteractTypes.E);
    }

    /// <summary>
    /// Spends gold only when enough is held; otherwise it returns false and leaves gold unchanged.
    /// A cost equal to the balance is allowed and leaves 0. A negative cost becomes income, so
    /// GoldCost(-5) adds 5.
    /// </summary>
    public bool GoldCost(int cost)
    {
        if (cost < 0)
        {
            return GoldIncome(-cost);
        }
        if (cost > goldCoin)
        {
            return false;
        }
        goldCoin -= cost;
        statsBoxScript.UpdateGold(goldCoin);
        return true;
    }

    /// <summary>
    /// Non-negative income always succeeds. Negative income is spent through GoldCost and can fail.
    /// </summary>
    public bool GoldIncome(int income)
    {
        if (income < 0)
        {
            return GoldCost(-income);
        }
        goldCoin += income;
        statsBoxScript.UpdateGold(goldCoin);
        return true;
    }

    /// <summary>
    /// Follows the same rules as the gold pair, applied to blueCoin.
    /// </summary>
    public bool BlueCost(int cost)
    {
        if (cost < 0)
        {
            return BlueIncome(-cost);
        }
        if (cost > blueCoin)
        {
            return false;
        }
        blueCoin -= cost;
        statsBoxScript.UpdateBlue(blueCoin);
        return true;
    }

    public bool BlueIncome(int income)
    {
        if (income < 0)
        {
            return BlueCost(-income);
        }
        blueCoin += income;
        statsBoxScript.UpdateBlue(blueCoin);
        return true;
    }

    /// <summary>
    /// Armor absorbs damage first, and only the remainder reaches hp. For example, 30 damage
    /// against 10 armor and 50 hp leaves armor 0 and hp 30. Returns false only when the hit kills.
    /// </summary>
    public bool Hurt(int damage, GameObject attacker, Vector3 hitPos, bool isCritical = false)
    {
        if(immortal)
        {
            return true;
        }
        // This is set before the heal branch, so even negative damage restarts the regeneration
        // delay.
        armorRegeCdTick = armorRegeCd;
        if (damage < 0)
        {
            return Heal(-damage);
        }
        if (damage > currentArmor)
        {
            damage -= currentArmor;
            HurtArmor(currentArmor, hitPos, isCritical);
        }
        else
        {
            HurtArmor(damage, hitPos, isCritical);
            damage = 0;
        }
        // An hp damage number is spawned even when armor absorbed the whole hit, in which case it
        // shows 0.
        DamageText(damage, hitPos, DamageType.hp, isCritical);
        currentHp = Mathf.Max(0, currentHp - damage);
        statsBoxScript.UpdateHp(currentHp);
        if (!isAI)
        {
            controllerScript.hurtCanvas.GetComponent<InterfaceHurt>().HurtEffect(0.5f);
        }
        // The killer is notified before Death changes the tag to Dead, so OnEliminate's Hostile
        // check still sees this unit's original tag. The controller is searched from the attacker
        // upward through its parents.
        if (currentHp == 0)
        {
            if (attacker)
            {
                UnitEliminateController unitEliminateController = attacker.GetComponentInParent<UnitEliminateController>();
                if (unitEliminateController)
                {
                    unitEliminateController.OnEliminate(gameObject);
                }
            }
            Death();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false without any change when hp is already full. Otherwise hp is clamped to maxHp:
    /// 90/100 healed by 25 becomes 100.
    /// </summary>
    public bool Heal(int healPoint)
    {
        if (currentHp == maxHp)
        {
            return false;
        }
        currentHp = Mathf.Min(maxHp, currentHp + healPoint);
        statsBoxScript.UpdateHp(currentHp);
        return true;
    }

    /// <summary>
    /// Absorbs at most currentArmor, and the damage number shows only the absorbed part: 30 damage
    /// into 10 armor shows 10. Returns false whenever armor ends at 0, including when it was
    /// already 0. Like Hurt, it restarts the regeneration delay.
    /// </summary>
    public bool HurtArmor(int damage, Vector3 hitPos, bool isCritical)
    {
        armorRegeCdTick = armorRegeCd;
        if (damage < 0)
        {
            return HealArmor(-damage);
        }
        if (currentArmor > 0)
        {
            DamageText(Mathf.Min(currentArmor, damage), hitPos, DamageType.armor, isCritical);
        }
        currentArmor = Mathf.Max(0, currentArmor - damage);
        statsBoxScript.UpdateArmor(currentArmor);
        if (currentArmor == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Negative healing becomes armor damage with no position and no critical. Returning false at
    /// full armor is what keeps ArmorAutoRege idle.
    /// </summary>
    public bool HealArmor(int healPoint)
    {
        if (healPoint < 0)
        {
            return HurtArmor(-healPoint, Vector3.zero, false);
        }
        if (currentArmor == maxArmor)
        {
            return false;
        }
        currentArmor = Mathf.Min(maxArmor, currentArmor + healPoint);
        statsBoxScript.UpdateArmor(currentArmor);
        return true;
    }

    /// <summary>
    /// Spends mana only when enough is held; otherwise it returns false and leaves mana unchanged.
    /// A negative cost regenerates instead.
    /// </summary>
    public bool CostMana(int cost)
    {
        if(cost < 0)
        {
            return RegeMana(-cost);
        }
        if (cost <= currrentMana)
        {
            currrentMana -= cost;
            statsBoxScript.UpdateMana(currrentMana);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clamps mana to maxMana and returns true even when nothing was added.
    /// </summary>
    public bool RegeMana(int regePoint)
    {
        if (regePoint < 0)
        {
            return CostMana(-regePoint);
        }
        currrentMana = Mathf.Min(maxMana, currrentMana + regePoint);
        statsBoxScript.UpdateMana(currrentMana);
        return true;
    }

    /// <summary>
    /// Adds change to maxHp and refuses any result of 0 or below. Lowering the max also clamps hp:
    /// hp 80 with maxHp 100 and a change of -30 gives max 70 and hp 70. Raising the max leaves hp
    /// as it is.
    /// </summary>
    public bool UpdateMaxHp(int change)
    {
        if (maxHp + change <= 0)
        {
            return false;
        }
        maxHp += change;
        statsBoxScript.UpdateMaxHp(maxHp);
        if (change < 0)
        {
            currentHp = Mathf.Min(currentHp, maxHp);
        }
        return true;
    }

    /// <summary>
    /// Follows the same rules as UpdateMaxHp, for armor.
    /// </summary>
    public bool UpdateMaxArmor(int change)
    {
        if (maxArmor + change <= 0)
        {
            return false;
        }
        maxArmor += change;
        statsBoxScript.UpdateMaxArmor(maxArmor);
        if (change < 0)
        {
            currentArmor = Mathf.Min(currentArmor, maxArmor);
        }
        return true;
    }

    /// <summary>
    /// Follows the same rules as UpdateMaxHp, for mana.
    /// </summary>
    public bool UpdateMaxMana(int change)
    {
        if (maxMana + change <= 0)
        {
            return false;
        }
        maxMana += change;
        statsBoxScript.UpdateMaxMana(maxMana);
        if (change < 0)
        {
            currrentMana = Mathf.Min(currrentMana, maxMana);
        }
        return true;
    }

    /// <summary>
    /// Applies a relative change and refuses any result below 0; there is no upper bound here.
    /// </summary>
    public bool UpdateCriticalChance(float change)
    {
        if(criticalChance + change < 0)
        {
            return false;
        }
        criticalChance += change;
        return true;
    }

    /// <summary>
    /// Only displays the cost; nothing is stored on the unit.
    /// </summary>
    public bool UpdateManaCost(int cost)
    {
        statsBoxScript.UpdateManaCost(cost);
        return true;
    }

    /// <summary>
    /// While the post-hit delay runs, it counts down and holds the point timer at 0. After the
    /// delay, a timer of 0 tries to heal one point. On success the timer restarts at
    /// 1/armorRegePerS, so 4 per second means 0.25 s between points. At full armor the heal fails,
    /// the timer stays 0, and it retries every frame.
    /// </summary>
    private void ArmorAutoRege()
    {
        if (isDead)
        {
            return;
        }
        if (armorRegeCdTick > 0)
        {
            armorRegeCdTick = Mathf.Max(armorRegeCdTick - Time.deltaTime, 0);
            armorRegeTick = 0;
        }
        else
        {
            if (armorRegeTick == 0)
            {
                if (HealArmor(1))
                    armorRegeTick = 1f / armorRegePerS;
            }
            else
            {
                armorRegeTick = Mathf.Max(armorRegeTick - Time.deltaTime, 0);
            }
        }
    }

    private void Death()
    {
        // isDead halts regeneration and effect refreshing, and the Dead tag keeps later
        // OnEliminate calls from counting this unit as Hostile.
        gameObject.tag = "Dead";
        isDead = true;

        orgEntity.SetActive(false);

        // Only colliders on this object itself are disabled, not those on its children.
        Collider[] colliders = GetComponents<Collider>();
        foreach(Collider col in colliders)
        {
            col.enabled = false;
        }
        Rigidbody rigidbody = GetComponent<Rigidbody>();
        if (rigidbody)
        {
            // A kinematic body without gravity stays where the unit died.
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;
        }
        if (fragment != null)
        {
            fragment.SetActive(true);
        }

        AIBasic ai = gameObject.GetComponent<AIBasic>();
        if (ai)
        {
            ai.enabled = false;
        }
        NavMeshObstacle navMeshObstacle = gameObject.GetComponent<NavMeshObstacle>();
        if (navMeshObstacle)
        {
            navMeshObstacle.enabled = false;
        }
        NavMeshAgent navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        if (navMeshAgent)
        {
            navMeshAgent.enabled = false;
        }
        Animator animator = gameObject.GetComponent<Animator>();
        if (animator)
        {
            animator.enabled = false;
        }

        // RefreshEffect no longer runs after death, so the effects and the canvas icons it created
        // are destroyed here.
        if (shieldEffectEntity)
        {
            Destroy(shieldEffectEntity);
        }
        if (burningEffectEntity)
        {
            Destroy(burningEffectEntity);
        }
        if (burningUIEntity)
        {
            Destroy(burningUIEntity);
        }
        if (stunnedUIEntity)
        {
            Destroy(stunnedUIEntity);
        }
        if (poisonedEffectEntity)
        {
            Destroy(poisonedEffectEntity);
        }
        if (poisonedUIEntity)
        {
            Destroy(poisonedUIEntity);
        }

        // Drop counts come from the unit's current gold and mana; those totals are not reduced.
        CreateGoldCoin();
        CreateBlueOrb();

        if (!isAI)
        {
            // 死亡界面
            controllerScript.deathCanvas.GetComponent<InterfacePauseCanvas>().PauseGame(null, true);
        }

        // Leaves the debris in place for debrisTime seconds before the object goes.
        StartCoroutine(DebrisCoro());
    }

    private void CreateGoldCoin()
    {
        int coinPoint = goldCoinDrop.GetComponent<InteractableGoldCoin>().money;
        // Drops a random 0 to goldCoin / money pickups, using integer division. For example, 47
        // gold with 10-coin pickups gives 0 to 4.
        RandomDrop(goldCoinDrop, 0, goldCoin / coinPoint);
    }

    private void CreateBlueOrb()
    {
        int manaRege = manaOrb.GetComponent<InteractableManaOrb>().manaRegePoint;
        // Drops a random 0 to currrentMana / manaRegePoint orbs, using integer division.
        RandomDrop(manaOrb, 0, currrentMana / manaRege);
    }

    /// <summary>
    /// The int overload of Random.Range excludes its upper bound, so maxCount + 1 makes maxCount
    /// itself reachable.
    /// </summary>
    private void RandomDrop(GameObject dropObj, int minCount, int maxCount)
    {
        // 创造掉落物
        int dropCount = Random.Range(minCount, maxCount + 1);
        for (int i = 0; i < dropCount; i++)
        {
            // Each throw direction has a random horizontal spread and a strong upward part (y of
            // 0.8 to 1 before normalising). It is then scaled to speed 5, so the drop prefab needs
            // a Rigidbody.
            Vector3 randomThrowVec = new Vector3(Random.Range(-1f, 1f), Random.Range(0.8f, 1f), Random.Range(-1f, 1f));
            randomThrowVec = randomThrowVec.normalized;
            GameObject coinEntity = Instantiate(dropObj, transform.position, transform.rotation);
            Rigidbody coinRigidbody = coinEntity.GetComponent<Rigidbody>();
            coinRigidbody.velocity = randomThrowVec * 5;
        }
    }

    // 延迟销毁
    private IEnumerator DebrisCoro()
    {
        yield return new WaitForSeconds(debrisTime);
        Destroy(gameObject);
    }

    // 伤害展示
    private void DamageText(int damage, Vector3 hitPos, DamageType damageType, bool isCritical)
    {
        // When set, no number is spawned for either hp or armor damage.
        if (hideDamageText)
        {
            return;
        }
        // 将伤害数字展示在被击中位置
        hitPos = hitPos + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
        // The first placement uses Camera.main. After that, WorldUI keeps the number over the
        // jittered hit point using the controller's main_Camera.
        Vector3 damagePos = Camera.main.WorldToScreenPoint(hitPos);
        GameObject damageText = controllerScript.damageText;
        Canvas ingameInterface = controllerScript.ingameInterface;
        GameObject damageEntity = Instantiate(damageText, damagePos, Quaternion.Euler(Vector3.zero), ingameInterface.transform);
        DamageTextScript damageEntityScript = damageEntity.GetComponent<DamageTextScript>();
        damageEntityScript.SetDamage(damage, damageType, isCritical);
        damageEntity.GetComponent<WorldUI>().worldPos = hitPos;
    }
}
