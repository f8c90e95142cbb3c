/*
 * A chest that shows a chest icon on the in-game canvas while it is still closed. OnUpdate creates
 * the icon when needed and moves its WorldUI worldPos to position plus uiOffset each frame, and
 * InteractE destroys it after the base opening logic runs.
 */
using UnityEngine;

public class InteractableChestTip : InteractableChest
{
    //传入图标
    [HideInInspector] public GameObject iconEntity; //缓存，防止按E以后图标还存在
    public Vector3 uiOffset;

    public override void OnUpdate()
    {
        base.OnUpdate();
        //显示图标
        if (isOpened == false)
        {
            // Unity's object comparison is true for a null or destroyed icon, so a destroyed icon
            // is made again.
            if (iconEntity == false)
            {
                iconEntity = Instantiate(controllerScript.iconChest);
                iconEntity.transform.SetParent(controllerScript.ingameInterface.transform);
                RectTransform icon = iconEntity.GetComponent<RectTransform>();
                // Reset after parenting, because SetParent keeps world scale by default.
                icon.localScale = Vector3.one;
            }

            iconEntity.GetComponent<WorldUI>().worldPos = transform.position + uiOffset;
        }
    }

    public override void InteractE()
    {
        // The icon goes even if the purchase failed. isOpened then stays false, so OnUpdate makes
        // a new icon the next frame.
        base.InteractE();
        if (iconEntity)
        {
            Destroy(iconEntity);
        }
    }
}
