/*
 * Shows a damage number colored by damage type, sized by damage, kept alive by SmallOut in
 * proportion to that size, and outlined yellow on critical hits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class DamageTextScript : MonoBehaviour {
	
	public Text text1;
	public float damageScale;
	public int maxFontScale;

	Color[] damageTypeColor;
	
	// Use this for initialization
	void Start () {
		damageTypeColor = new Color[3];
		damageTypeColor [0] = Color.red;
		damageTypeColor [1] = Color.white;
		damageTypeColor [2] = Color.cyan;
	}
	
	public void SetDamage(int damage, UnitStatsManager.DamageType damageType, bool isCritical)
	{
		// Builds the color table here in case SetDamage runs before Unity calls Start.
		Start ();

		text1.color = damageTypeColor[(int)damageType];
		text1.text = damage.ToString ();
		// Example: damage 50 with damageScale 0.4 gives size 30, capped at maxFontScale, so
		// lifeTime becomes 0.6 seconds.
		text1.fontSize = Mathf.Min(maxFontScale, (int)(10 + damage * damageScale));
		GetComponent<SmallOut>().lifeTime = 0.02f * text1.fontSize;

		if (isCritical) {
			text1.GetComponent<Outline> ().effectDistance = new Vector2 (-2, 2);
			text1.GetComponent<Outline> ().effectColor = Color.yellow;
		} else {
			text1.GetComponent<Outline> ().effectDistance = new Vector2 (-1, 1);
			text1.GetComponent<Outline> ().effectColor = Color.black;
		}
	}
}
