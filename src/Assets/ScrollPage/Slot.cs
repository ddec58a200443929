/*
 * Highlights an inventory slot as a drop target while something is dragged: entering an empty slot
 * darkens it, and leaving restores the colour it had at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Slot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// The first child, if there is one, is the item held in the slot.
    /// </summary>
    public GameObject Item
    {
        get
        {
            if (transform.childCount > 0)
            {
                return transform.GetChild(0).gameObject;
            }
            return null;
        }
    }
    public Color startColor;
    private Color changeColor;
    Image image;
    public int totalWorth;
    void Start()
    {
        image = this.transform.GetComponent<Image>();
        // Captured once, so ResetColor and ResetImages restore this colour.
        startColor = image.color;
        changeColor = new Color(0.2f, 0.2f, 0.2f, 0.8f);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (DragHandler.itemBeingDragged != null)
        {
            ChangeColor();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (DragHandler.itemBeingDragged != null)
        {
            ResetColor();
        }
    }

    public void ResetColor()
    {
        image.color = startColor;
    }

    public void ChangeColor()
    {
        // Item == false uses UnityEngine.Object's bool conversion, so it holds only when the slot
        // has no child.
        if (DragHandler.itemBeingDragged != null && Item == false)
        {
            image.color = changeColor;
        }
    }
}
