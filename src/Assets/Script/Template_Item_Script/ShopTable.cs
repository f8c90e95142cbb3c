/*
 * Spawns one shop item on the table at Start. RollItem picks an item list with the weights 1, 1
 * and 5 for talent, potion and white items, then an item from it. SpawnGoods places the item at
 * tableSpawnObj, parents it to the table and flags it as for sale.
 */
using UnityEngine;

public class ShopTable : MonoBehaviour
{
    public GameObject tableSpawnObj;
    private GameControllerScript controllerScript;

    // Start is called before the first frame update
    void Start()
    {
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();

        SpawnGoods();
    }

    private void SpawnGoods()
    {
        var temp = Instantiate(RollItem(), tableSpawnObj.transform.position, tableSpawnObj.transform.rotation);
        temp.transform.SetParent(transform);
        var script = temp.GetComponent<InteractableBasic>();
        script.isShopping = true;
    }

    private GameObject RollItem()
    {
        GameObject result = null;

        var prob = new float[] { 1, 1, 5 };
        var possProb = new float[] { 1 };
        var potionProb = new float[] { 1, 2 };

        switch (CustomMethods.WeightedRandom(prob))
        {
            case 0:
                // Integer Random.Range excludes its upper bound, so every entry of the list can be
                // picked.
                result = controllerScript.itemListTalent[Random.Range(0, controllerScript.itemListTalent.Length)];
                break;
            case 1:
                // The potion index comes from a two-entry weight array, not from the list length.
                result = controllerScript.itemListPotion[CustomMethods.WeightedRandom(potionProb)];
                break;
            case 2:
                result = controllerScript.itemListWhite[Random.Range(0, controllerScript.itemListWhite.Length)];
                break;
        }

        return result;
    }
}
