/*
 * Switches all three health bar objects on or off together, so callers toggle the bar with one
 * boolean.
 */
using UnityEngine;

public class HpBarScript : MonoBehaviour {

	public GameObject hpBarSolid;
	public GameObject hpBarCoor;
	public GameObject hpBarBase;

	public void SetVisibility(bool visible)
	{
		if (visible) {
			hpBarSolid.SetActive (true);
			hpBarBase.SetActive (true);
			hpBarCoor.SetActive (true);
		} else {
			hpBarSolid.SetActive (false);
			hpBarBase.SetActive (false);
			hpBarCoor.SetActive (false);
		}
	}
}
