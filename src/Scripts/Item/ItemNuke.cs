/*
 * Adds nothing to ItemBasicGun, so it behaves exactly as the basic gun set up through its
 * inspector fields.
 */
using UnityEngine;

public class ItemNuke : ItemBasicGun
{
}
