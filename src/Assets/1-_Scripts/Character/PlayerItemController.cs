/*
 * Item is the base class for a held tool. Once owner is set it finds the game controller and the
 * player's stats, shows or hides an instantiated entity under the owner, and forwards Unity's
 * Update to the virtual OnUpdate. PlayerItemController keeps itemCount slots, with itemPtr as the
 * selected slot. Mouse button 0 uses or stops the selected item, number keys select slots, and G
 * throws. Every change of slot or contents goes through SelectItem, which updates the item box UI
 * and the mana cost in UnitStatsManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
    //args

    public string itemName;
    public GrabbingQuality quality;

    public GameObject itemEntity;

    public UnityEngine.UI.Image itemImage;
    /// <summary>
    /// Sent to UnitStatsManager.UpdateManaCost each time this item becomes the selected one.
    /// </summary>
    public int manaCost;

    [HideInInspector]
    public GameObject owner;//拥有者
    [HideInInspector]
    public GameObject currentEntity;//当前道具实例
    [HideInInspector]
    public GameControllerScript controllerScript;
    [HideInInspector]
    public UnitStatsManager statsManager;
    /// <summary>
    /// Hooks for subclasses; the base versions do nothing.
    /// </summary>
    public virtual void OnStart() { }
    public virtual void OnUpdate() { }
    public virtual void Use() { }
    public virtual void StopUse() { }

    /// <summary>
    /// The first call creates the entity at the owner's position and rotation and parents it to the
    /// owner; later calls reuse it. owner must therefore be set before this is called.
    /// </summary>
    public void Present()
    {
        if (currentEntity == null)
        {
            currentEntity = Instantiate(itemEntity, owner.transform.position, owner.transform.rotation);
            currentEntity.transform.parent = owner.transform;
        }
        currentEntity.SetActive(true);
    }

    public void Hide()
    {
        if (currentEntity != null)
        {
            currentEntity.SetActive(false);
        }
    }

    /// <summary>
    /// Destroys both the held entity and the item object itself. Throw, by contrast, keeps the item
    /// object in the world.
    /// </summary>
    public void Remove()
    {
        //删除实例
        if (currentEntity != null)
        {
            Destroy(currentEntity);
        }
        //删除道具
        Destroy(gameObject);

    }


    /// <summary>
    /// Destroys only the held entity and asks InteractableItemGrabbing, when present, to
    /// reactivate. The caller then places the item and sets its velocity.
    /// </summary>
    public void Throw()
    {



        //删除实例
        if (currentEntity != null)
        {
            Destroy(currentEntity);
        }

        //重新激活

        InteractableItemGrabbing interactableItemGrabbing = GetComponent<InteractableItemGrabbing>();

        if (interactableItemGrabbing)
        {
            interactableItemGrabbing.Reactivate();
        }


    }



    /// <summary>
    /// Public so GrabNewItem can run it at pickup, after owner has been set.
    /// </summary>
    public void Start()
    {


        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();


        // statsManager stays null when the controller has no main_Player.
        if (controllerScript.main_Player)
        {
            statsManager = controllerScript.main_Player.GetComponent<UnitStatsManager>();
        }
        OnStart();

    }

    // Update is called once per frame
    void Update()
    {
        OnUpdate();
    }
}
public class PlayerItemController : MonoBehaviour
{

    public GameObject owner;//道具持有者

    /// <summary>
    /// Sets the slot array length and how many number keys SwitchItem checks.
    /// </summary>
    public int itemCount;
    public float itemThrowSpeed;


    private GameControllerScript controllerScript;
    GameObject itemBox;//当前槽引用
    Item[] items;//道具列表
    /// <summary>
    /// Index of the selected slot, kept between 0 and itemCount-1 by SelectItem's callers.
    /// </summary>
    int itemPtr;//指向当前道具在列表中的指针
    ItemBoxScript itemBoxScript;//当前槽脚本引用

    UnitStatsManager statsManager;

    // Use this for initialization
    void Start()
    {
        //初始化引用
        InitialAddress();

        // Slot 0 is selected first. InitItems leaves every slot null, so SelectItem runs here only
        // if an item was already placed in slot 0.
        itemPtr = 0;
        if (items[itemPtr])
        {
            SelectItem(itemPtr);
        }
    }

    public void InitialAddress() {
        //初始化道具列表
        InitItems();
        //初始化引用
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
        itemBox = controllerScript.itemBox;
        itemBoxScript = itemBox.GetComponent<ItemBoxScript>();

        statsManager = controllerScript.main_Player.GetComponent<UnitStatsManager>();
    }

    // Update is called once per frame
    void Update()
    {
        ControlItem();
        SwitchItem();
        // Passing false makes ThrowItem act only while G is held.
        ThrowItem(false);
    }

    //增加道具
    public bool GrabNewItem(Item item)
    {
        // owner and Start are set before placement so that Present has a parent and the item has
        // its references.
        item.owner = owner;
        item.Start();

        int i = 0;

        // An empty selected slot takes the item directly. Otherwise the first empty slot from
        // index 0 is used. For example, with 3 slots, slot 1 selected and full, and slot 0 empty,
        // the item goes to slot 0 and SelectItem(0) moves the selection there.
        if (items[itemPtr] == null)
        {//当前位置无道具
            items[itemPtr] = item;
            items[itemPtr].Present();
            i = itemPtr;

        }
        else
        {//否则寻找无物体仓位
            bool foundEmptySlot = false;

            for (i = 0; i < items.Length; i++)
            {
                if (items[i] == null)
                {
                    items[i] = item;
                    foundEmptySlot = true;
                    break;
                }
            }

            if (foundEmptySlot == false)
            {//没找到
                // When all slots are full, the selected item is thrown to free its slot. The retry
                // then finds that slot empty, so only one more call is made.
                ThrowItem(true);
                return (GrabNewItem(item));
            }
        }

        //更新UI显示
        SelectItem(i);
        return (true);
    }

    //移除道具，将指定仓位清空
    public bool RemoveItem()
    {
        // Unlike ThrowItem, this destroys the selected item. It returns false when the slot is
        // already empty.
        var lItem = items[itemPtr];

        if (lItem == null)
        {
            return (false);
        }

        items[itemPtr].StopUse();

        itemBoxScript.RemoveImage(itemPtr);
        itemBoxScript.SetIdentifier(string.Empty, Color.white);

        lItem.Remove();
        items[itemPtr] = null;

        //取消当前物体
        SelectItem(itemPtr);

        return true;
    }


    //抛出道具
    public bool ThrowItem(bool positive)
    {
        // Per-frame calls pass false and need G held; passing true throws whatever the input.
        if (!positive)
            if (!Input.GetKey(KeyCode.G))
            {//检验输入
                return (false);
            }

        var lItem = items[itemPtr];

        if (lItem == null)
        {//检验道具
            return (false);
        }


        items[itemPtr].StopUse();

        itemBoxScript.RemoveImage(itemPtr);
        itemBoxScript.SetIdentifier(string.Empty, Color.white);

        lItem.Throw();

        // The throw starts at the cameraCenterObj of the Player_Controller2 on this object, which
        // must be present.
        lItem.transform.position = GetComponent<Player_Controller2>().cameraCenterObj.transform.position;

        //施加力

        Rigidbody lRigidBody = lItem.GetComponent<Rigidbody>();

        if (lRigidBody)
        {
            Vector3 lThrowVec = controllerScript.main_Camera.gameObject.transform.forward;
            // The vertical part of the camera direction is dropped before normalising, so the
            // throw is horizontal at itemThrowSpeed. For example, forward (0,-0.6,0.8) gives
            // (0,0,1)*itemThrowSpeed; looking straight down gives zero speed.
            lRigidBody.velocity = new Vector3(lThrowVec.x, 0, lThrowVec.z).normalized * itemThrowSpeed;
        }


        // Only the slot is cleared; the thrown item object stays in the world.
        items[itemPtr] = null;

        //取消当前物体
        SelectItem(itemPtr);

        return true;
    }


    //构建物品列表，允许道具为空
    void InitItems()
    {
        // Builds the array only once, so a second InitialAddress call keeps the items already
        // held.
        if (items == null)
        {

            items = new Item[itemCount];

            for (int i = 0; i < items.Length; i++)
            {
                items[i] = null;
            }
        }
    }

    //响应输入，使用物体
    void ControlItem()
    {
        // Releasing button 0, or pausing, stops use. While paused, the return below also prevents
        // use from starting.
        if (Input.GetMouseButtonUp(0) || controllerScript.isPaused)
        {//停止使用道具
            if (items[itemPtr] != null)
            {
                items[itemPtr].StopUse();
            }
        }
        if(controllerScript.isPaused)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0) && items[itemPtr] != null)
        {//使用道具
            items[itemPtr].Use();
        }
    }
    //响应输入，切换物体
    void SwitchItem()
    {
        if (controllerScript.isPaused)
        {
            return;
        }
        // Slot i maps to key i+1, and the tenth slot maps to Alpha0. If several keys are pressed,
        // the lowest slot wins.
        KeyCode[] ItemBoxKeys = new KeyCode[10] { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0 };
        for (int i = 0; i < itemCount; i++)
        {
            if (Input.GetKeyDown(ItemBoxKeys[i]))
            {
                //选中物体i
                SelectItem(i);
                break;
            }
        }
    }

    //选择新物体
    void SelectItem(int index)
    {
        //退出物体
        if (items[itemPtr] != null)
        {
            // The old item is stopped before the pointer moves, so it is not left running.
            items[itemPtr].StopUse();
        }
        // The physical cursor is shown only while the newly selected slot holds an item.
        controllerScript.cursorPhysical.SetActive(false);

        //指向新物体
        itemPtr = index;

        //出示新物体
        if (items[itemPtr] != null)
        {
            items[itemPtr].Present();
            controllerScript.cursorPhysical.SetActive(true);
        }

        //隐藏旧物体
        foreach (var item in items)
        {
            // items[index] is the same slot as items[itemPtr] at this point, so every item except
            // the selected one is hidden.
            if (item != null && item != items[index])
            {
                item.Hide();
            }
        }

        //更新UI界面
        itemBoxScript.SetSelection(index);
        if (items[itemPtr])
        {
            Color identifyColor = Color.white;

            switch (items[itemPtr].quality)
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

            itemBoxScript.SetIdentifier(items[itemPtr].itemName,identifyColor);
            itemBoxScript.SetImage(index, items[itemPtr].itemImage);

            // Reports the selected item's mana cost; an empty slot reports 0 below.
            statsManager.UpdateManaCost(items[itemPtr].manaCost);

        }
        else
        {
            itemBoxScript.SetIdentifier(string.Empty, Color.white);
            statsManager.UpdateManaCost(0);
        }

    }




}
