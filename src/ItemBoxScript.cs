/*
 * Builds a row of item slots from a prefab at Start and lets callers highlight one slot, set a
 * colored caption, and set or clear slot images; image calls wait in coroutines until Start has
 * created the slot list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemBoxScript : MonoBehaviour {
	
	public GameObject itemSlot;
	public Image itemIdentifierBG;
	public Text itemIdentifyingText;
	public int slotCount;
	
	List<GameObject> itemSlots;
	
	// Use this for initialization
	void Start () {
		itemSlots = new List<GameObject> ();
		CreateSlots ();
		// Needs slotCount of at least one, since index 0 must exist.
		SetSelection (0);
		SetIdentifier (string.Empty, Color.white);
	}
	
	void CreateSlots()
	{
		for (int i = 0; i < slotCount; i++) {
			GameObject slot = Instantiate (itemSlot, transform);
			var rectTrans = slot.GetComponent<Image>().rectTransform;
			rectTrans.anchorMin = new Vector2 (1, 1);
			rectTrans.anchorMax = new Vector2 (1, 1);
			rectTrans.pivot = new Vector2 (1, 1);
			// Slots are anchored at the top-right and laid out leftwards 40 units apart, the last
			// at 0; with slotCount 3 they sit at -80, -40 and 0.
			rectTrans.anchoredPosition = new Vector2 (-40 * (slotCount - i - 1), 0);
			itemSlots.Add (slot);
		}

		var sizeD = itemIdentifierBG.rectTransform.sizeDelta;
		// The caption background spans the same 40 units per slot, so 3 slots make it 120 wide.
		sizeD.x = 40 * slotCount;
		itemIdentifierBG.rectTransform.sizeDelta = sizeD;
	}
	
	public void SetSelection(int index)
	{
		foreach (var i in itemSlots) {
			i.GetComponent<ItemSlotScript> ().CancelHighlight ();
		}
		
		itemSlots[index].GetComponent<ItemSlotScript> ().Highlight ();
	}
	
	public void SetIdentifier(string identi, Color cl)
	{
		itemIdentifyingText.text = identi;
		itemIdentifyingText.color = cl;
	}

	public void SetImage(int index, Image image)
	{
		StartCoroutine (SetImageCoro (index, image));
	}

	public void RemoveImage(int index)
	{
		StartCoroutine (RemoveImageCoro (index));
	}

	IEnumerator SetImageCoro(int index, Image image)
	{
		while(itemSlots == null)
		{
			yield return new WaitForFixedUpdate ();
		}
		itemSlots[index].GetComponent<ItemSlotScript> ().SetImage (image);
	}

	IEnumerator RemoveImageCoro(int index)
	{
		while(itemSlots == null)
		{
			yield return new WaitForFixedUpdate ();
		}
		itemSlots[index].GetComponent<ItemSlotScript> ().RemoveImage ();
	}
}
