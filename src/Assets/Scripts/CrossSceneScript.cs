using UnityEngine;

public class CrossSceneScript : MonoBehaviour
{
    // ALL Public Values will be DISPLAYED Here when runing the game

    // ----------------------------------------
    // Variables to save
    // Level
    public int levelID;
    // Character
    public int playerID;
    // Coins
    public int blueCoin;
    public int goldCoin;
    // Hp
    public int maxHp;
    public int currentHp;
    // Armor
    public int maxArmor;
    public int currentArmor;
    // Mana
    public int maxMana;
    public int currrentMana;
    // Crit
    public float criticalChance;
    // ----------------------------------------

    public static int scriptID=0;

    void Start() {
        ImmortalCheck();
    }


    // ---------Void Funtions

    void ImmortalCheck() {
        // scriptID is static, so it keeps counting across scene loads. Every instance that reaches
        // Start after the first destroys its GameObject.
        if (scriptID > 0) {
            Destroy(gameObject);
        }
        scriptID++;
        DontDestroyOnLoad(gameObject);
    }
}
