/*
 * Drives the look of one item slot. Highlight and CancelHighlight swap its scale and tint.
 * SetImage keeps at most one cloned icon parented under the slot, destroying the previous clone
 * first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSlotScript : MonoBehaviour
{
    public Image slot;

    private Image icon;

    // Start is called before the first frame update
    void Start()
    {
        icon = null;
    }

    public void Highlight()
    {
        slot.rectTransform.localScale = new Vector3(1.2f, 1.2f, 1);
        slot.color = new Color(1, 1, 0.5f, 0.7f);
    }

    public void CancelHighlight()
    {
        slot.rectTransform.localScale = new Vector3(1, 1, 1);
        slot.color = new Color(1, 1, 1, 0.5f);
    }

    public void SetImage(Image image)
    {
        if (icon)
        {
            Destroy(icon.gameObject);
        }
        if (!image)
        {
            return;
        }
        // Passing a null image leaves the slot empty, because the old icon has already been
        // destroyed.
        icon = Instantiate(image, slot.transform);
    }

    public void RemoveImage()
    {
        if (icon)
        {
            Destroy(icon.gameObject);
        }
    }
}
