/*
 * Holds scene-wide references and settings set in the Unity inspector: audio clips, canvases,
 * prefabs, level-building numbers, UI objects and effects. It has no methods of its own. Other
 * scripts find it by the GameController tag, as FarIgnore does, and read fields such as
 * main_Player and viewDistance.
 */
using UnityEngine;


public class GameControllerScript : MonoBehaviour
{
    // ---------------------------------------

    [Header("Audios")]
    public AudioClip bgmRoom;
    public AudioClip bgmLevel1;

    [Header("Canvas")]
    public Canvas switchingCanvas;
    public Canvas pauseCanvas;
    public Canvas hurtCanvas;
    public Canvas deathCanvas;
    public Canvas fridgeCanvas;
    public Canvas characterSelectInterface;
    public Canvas ingameInterface;

    [Header("Character Select Settings")]
    public Vector3 characterSelectCameraPos;
    public Vector3 characterSelectCameraRot;
    public GameObject[] characterSelectHiddenObj;
    public GameObject[] characterSelectShowingObj;
    public GameObject[] characterList;

    [Header("World Dropping")]
    public GameObject manaOrb;
    public GameObject goldCoin;
    public GameObject chestNormal;
    public GameObject[] itemListTalent;
    public GameObject[] itemListPotion;
    public GameObject[] itemListWhite;

    [Header("Level Settings")]
    public int levelID;
    public float unitLength;
    public int roomDistance;
    public int routeWidth;
    public int wallHeight;
    /// <summary>
    /// Names the integer values 0 to 2, so a floor kind can be written by name instead of by
    /// number.
    /// </summary>
    public enum FloorType { Light = 0, Medium = 1, Dark = 2}
    public GameObject[] floorList;
    public GameObject[] wallList;
    public GameObject[] wallPlateList;
    /// <summary>
    /// Names the integer values 0 to 4 for the decoration kinds.
    /// </summary>
    public enum DecorateType { Crete = 0, Crete2 = 1, Crete3 = 2, ShopTable = 3, Trap = 4 }
    public GameObject[] decorateList;
    public GameObject spawnLight;

    [Header("Camera & Players")]
    public GameObject main_Player;
    public GameObject cameraStick;
    public Camera main_Camera;
    public GameObject main_Player_Room;
    /// <summary>
    /// FarIgnore compares this with the world-space distance from an object to main_Player and
    /// deactivates that object's obj2Hide list when the distance is greater.
    /// </summary>
    public float viewDistance;

    [Header("UI")]
    public GameObject itemBox;
    public GameObject statsBox;
    public GameObject skillBox;
    public GameObject cursorPhysical;
    public GameObject identityfingText;
    public GameObject costText;
    public GameObject costBlueText;
    public GameObject costHpText;
    public GameObject minimap;
    public float miniUnitLength;
    public int minimapSize;
    public GameObject iconChest;
    public GameObject arrowHp;
    public GameObject arrowMana;
    public GameObject arrowHpNMana;

    [Header("Buff UI")]
    public GameObject burningUI;
    public GameObject stunnedUI;
    public GameObject poisonedUI;

    [Header("Effects")]
    public GameObject shieldEffect;
    public GameObject burningEffect;
    public GameObject poisonedEffect;
    public GameObject frozenEffect;
    public GameObject knightEffect;
    public GameObject damageText;

    [Header("Buffs")]
    public GameObject buffBurning;
    public GameObject buffStunned;
    public GameObject buffPoisoned;
    public GameObject buffFrozen;
    public GameObject hpBar;

    /// <summary>
    /// Public so other scripts can read and set it, but hidden from the inspector; it starts false.
    /// </summary>
    [HideInInspector] public bool isPaused = false;
    
}
