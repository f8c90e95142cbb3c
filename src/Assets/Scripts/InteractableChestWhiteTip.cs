/*
 * A chest with an icon, like InteractableChestTip, whose RollItem uses WeightedRandom weights 4
 * and 1. For index 0 it takes a potion by a second weighted roll, and for index 1 a uniform item
 * from itemListWhite.
 */
using UnityEngine;

public class InteractableChestWhiteTip : InteractableChestTip
{
    public override GameObject RollItem()
    {
        GameObject itemGene = null;
        var weights = new[] {4f, 1f};
        var probs2 = new[] {1f, 2f};
        switch (CustomMethods.WeightedRandom(weights))
        {
            case 0:
                itemGene = controllerScript.itemListPotion[CustomMethods.WeightedRandom(probs2)];
                break;
            case 1:
                itemGene = controllerScript.itemListWhite[Random.Range(0, controllerScript.itemListWhite.Length)];
                break;
        } //执行完之后，GOT了一个物品

        return itemGene;
    }
}
