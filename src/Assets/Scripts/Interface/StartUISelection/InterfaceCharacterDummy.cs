/*
 * Holds a character's display name, ID and center object, with no behavior of its own.
 */
using UnityEngine;

public class InterfaceCharacterDummy : MonoBehaviour
{
    public string characterName;
    public int characterID;
    public GameObject characterCenterObj;
}
