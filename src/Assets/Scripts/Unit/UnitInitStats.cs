/*
 * Inspector values that UnitStatsManager.SetToInitStats reads to reset a unit.
 */
using UnityEngine;

public class UnitInitStats : MonoBehaviour
{
    public string characterName;
    public int maxHp, maxArmor, maxMana;
    public float criticalChance;
    public GameObject initWeapon;
}
