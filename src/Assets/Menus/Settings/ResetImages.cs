/*
 * Recolours every slot under the first child with the startColor read from the first slot's Slot
 * component, clearing any drag highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ResetImages : MonoBehaviour
{
    private GameObject Slots;
    private Color startColor;
    public void ChangeColorToStartColor()
    {
        startColor = transform.GetChild(0).transform.GetChild(0).GetComponent<Slot>().startColor;
        Slots = transform.GetChild(0).gameObject;
        for(int i = 0; i < Slots.transform.childCount; i++)
        {
            Slots.transform.GetChild(i).GetComponent<Image>().color = startColor;

        }
    }
}
