/*
 * A pickup that heals and/or restores mana. OnUpdate creates a floating arrow marker once, under
 * the in-game interface, and moves it above the potion every frame. OnGrab applies the effect and
 * destroys both the marker and the potion when something was used.
 */
using UnityEngine;

public class InteractablePotion : InteractableGrabbing
{
    public int healPoint;
    public int manaRegePoint;

    [HideInInspector] public GameObject arrowEntity;
    public Vector3 uiOffset;

    #region Interactions

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (!arrowEntity)
        {
            // Heal-only picks arrowHp and mana-only picks arrowMana. Any other mix, including both
            // or neither, picks arrowHpNMana.
            if (healPoint > 0 && manaRegePoint == 0)
                arrowEntity = Instantiate(controllerScript.arrowHp);
            else if (healPoint == 0 && manaRegePoint > 0)
                arrowEntity = Instantiate(controllerScript.arrowMana);
            else
                arrowEntity = Instantiate(controllerScript.arrowHpNMana);

            arrowEntity.transform.SetParent(controllerScript.ingameInterface.transform);
            RectTransform rect = arrowEntity.GetComponent<RectTransform>();
            rect.localScale = Vector3.one;
        }

        arrowEntity.GetComponent<WorldUI>().worldPos = transform.position + uiOffset;
    }

    public override void OnGrab()
    {
        base.OnGrab();

        bool isInteracted = false;

        if (healPoint > 0)
        {
            // If the stats manager refuses the heal, the potion stays in place. A bought potion is
            // consumed anyway.
            if (statsManager.Heal(healPoint) || isShopping)
            {
                isInteracted = true;
            }
        }

        if (manaRegePoint > 0)
        {
            statsManager.RegeMana(manaRegePoint);
            isInteracted = true;
        }

        if (isInteracted)
        {
            if (arrowEntity)
                Destroy(arrowEntity);

            Destroy(gameObject);
        }

    }

    #endregion
}
