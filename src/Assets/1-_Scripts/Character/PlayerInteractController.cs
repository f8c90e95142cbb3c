/*
 * Each frame it casts a ray from the main camera and shows the aimed object's name, quality colour
 * and shop prices in the shared UI text objects held by GameControllerScript. It also stores the
 * hit object. CheckInteract then uses that stored object in the same frame, so IdentifyObjects
 * must run first. If the object is within reach of this player's target point, CheckInteract sends
 * E and G presses and holds to the object's InteractableBasic.
 */
using UnityEngine;
using UnityEngine.UI; //Text控制相关引用

public class PlayerInteractController : MonoBehaviour
{
    private GameControllerScript controllerScript;
    /// <summary>
    /// Set by IdentifyObjects to the object whose InteractableBasic and "Interactable" tag the ray
    /// found this frame, or to null; read by CheckInteract.
    /// </summary>
    private GameObject aimingObj;
    // Use this for initialization
    void Start()
    {
        // Needs an object tagged GameController that carries GameControllerScript; without it this
        // lookup throws at start.
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();

        aimingObj = null;
    }

    // Update is called once per frame
    void Update()
    {
        IdentifyObjects();
        CheckInteract();
    }

    void IdentifyObjects()
    {

        #region 获取InfoText的文本控制器
        //指定指向的文本,通过Main获取标识物体
        GameObject identityText = controllerScript.identityfingText;
        //指定商品提示物体
        GameObject priceText = controllerScript.costText;
        GameObject priceBlueText = controllerScript.costBlueText;
        GameObject priceHpText = controllerScript.costHpText;

        #endregion



        #region 选择均质下落物体
        //指定这些tag之外的物体为合法遮罩
        LayerMask mask = ~(1 << LayerMask.NameToLayer("TPP Only") | 1 << LayerMask.NameToLayer("Ignore Raycast"));
        Camera lCamera = controllerScript.main_Camera;






        RaycastHit lHit;






        // Every output starts empty or white. A miss, or a hit without the right component and
        // tag, therefore clears the UI text on that frame.
        string stringName = string.Empty;



        string stringPrice = string.Empty;

        string stringPriceBlue = string.Empty;
        string stringPriceHp = string.Empty;

        Color identifyColor = Color.white;


        GameObject outputObj = null;




        //射线测试
        if (Physics.Raycast(lCamera.transform.position, lCamera.transform.forward, out lHit, 400.0f, mask, QueryTriggerInteraction.Collide))
        {
            //测试物体是否为可交互物体
            InteractableBasic lInteractable = lHit.collider.gameObject.GetComponent<InteractableBasic>();

            //测试交互对象合法性已经标签

            if (lInteractable != null && lHit.collider.tag == "Interactable")
            {


                #region identify aimed objects

                // Only objects with both InteractableBasic and the "Interactable" tag become the
                // aimed object. An InteractableGrabbing on its own changes only the colour.
                outputObj = lHit.collider.gameObject;

                stringName = lInteractable.identifyingName;

                if (lInteractable.isShopping)//商店
                {
                    // A price of zero or less leaves its string empty, so each currency label
                    // shows only the costs that apply. For example, price 30, priceBlue 0 and
                    // priceHp 5 show "30", "" and "5".
                    if (lInteractable.price > 0)
                    {
                        stringPrice = lInteractable.price.ToString();
                    }
                    if (lInteractable.priceBlue > 0)
                    {
                        stringPriceBlue = lInteractable.priceBlue.ToString();
                    }
                    if (lInteractable.priceHp > 0)
                    {
                        stringPriceHp = lInteractable.priceHp.ToString();
                    }
                }

                #endregion




            }




            //判断对象是否为可手持物体
            InteractableGrabbing lInteractableGrabbing = lHit.collider.gameObject.GetComponent<InteractableGrabbing>();
            //测试交互对象合法性已经标签
            if (lInteractableGrabbing != null && lHit.collider.tag == "Interactable")
            {
                // Maps quality to the name colour, with Blue as (0,120,255) on the 0–255 scale.
                // PlayerItemController.SelectItem uses the same table for the item box.
                switch (lInteractableGrabbing.quality)
                {
                    case GrabbingQuality.Normal:
                        identifyColor = Color.white;
                        break;

                    case GrabbingQuality.Green:
                        identifyColor = Color.green;
                        break;

                    case GrabbingQuality.Blue:
                        identifyColor = new Color(0f, 120f / 255f, 1f);
                        break;

                    case GrabbingQuality.Purple:
                        identifyColor = new Color(207f / 255f, 98f / 255f, 1f);
                        break;

                    case GrabbingQuality.Orange:
                        identifyColor = new Color(1f, 142f / 255f, 0f);
                        break;
                    case GrabbingQuality.Red:
                        identifyColor = Color.red;
                        break;
                }

            }

        }

        // Overwritten every frame, so it goes back to null as soon as the ray misses or hits
        // something without the required component and tag.
        aimingObj = outputObj;

        #endregion
        #region 输出

        //显示信息

        identityText.GetComponent<Text>().text = stringName;
        identityText.GetComponent<Text>().color = identifyColor;



        priceText.GetComponent<Text>().text = stringPrice;


        priceBlueText.GetComponent<Text>().text = stringPriceBlue;
        priceHpText.GetComponent<Text>().text = stringPriceHp;

        #endregion




    }

    void CheckInteract()
    {
        //判断交互执行方法
        if (aimingObj)
        {


            var component = aimingObj.GetComponent<InteractableBasic>();
            // Looked up on this player every frame. If there is no PlayerInputManager, no
            // interaction is sent.
            PlayerInputManager inputManaer = GetComponent<PlayerInputManager>();

            AITargetOffset baseTarget = GetComponent<AITargetOffset>();

            if (inputManaer && component)
            {
                // Distance runs from the object's position plus its centerPosOffset to the
                // AITargetOffset target object on this player. For example, with farDistance 3, a
                // distance of 3.2 returns before any key is checked.
                if (Vector3.Distance(aimingObj.transform.position+component.centerPosOffset, baseTarget.tagretPositionObj.transform.position) > component.farDistance)
                {
                    return;
                }

                // The four checks are independent. On the frame E is first pressed, both E and
                // HoldingE are sent, and HoldingE repeats every later frame while E stays down.
                if (inputManaer.GetInput(KeyCode.E))
                {
                    component.Interact(gameObject, InteractTypes.E);

                }
                if (inputManaer.GetHoldingKey(KeyCode.E))
                {
                    component.Interact(gameObject, InteractTypes.HoldingE);

                }
                if (inputManaer.GetInput(KeyCode.G))
                {
                    component.Interact(gameObject, InteractTypes.G);

                }
                if (inputManaer.GetHoldingKey(KeyCode.G))
                {
                    component.Interact(gameObject, InteractTypes.HoldingG);

                }
            }
        }
    }








}
