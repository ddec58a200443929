/*
 * On click, shows the info panel for the unit at the tier given by the parent object's name and
 * tells the player it cannot be afforded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShowTooltipOnBackgroundImages : MonoBehaviour, IPointerClickHandler
{
    private LegionnaireList buildOverlay;
    private ClickHandler click;
    private TextAnimation mainTextAnimation;
    private int tier;
    void Start()
    {
        mainTextAnimation = GameObject.FindWithTag("TextAnimation").transform.Find("MainText").GetComponent<TextAnimation>();
        buildOverlay = GameObject.FindGameObjectWithTag("buildOverlay").GetComponent<LegionnaireList>();
        click = GameObject.Find("ClickHandler").GetComponent<ClickHandler>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The parent's name must parse as an integer index, e.g. a parent named 2 picks list
        // element 2; int.Parse throws on any other name.
        tier = int.Parse(transform.parent.name);
        // With the upgrade list open and a real unit selected (not Sell, Confirm or EmptySprite),
        // the tier indexes that unit's upgrade list; otherwise it indexes the active team's
        // mercenary list.
        if (buildOverlay.updateListActive && click.ClickedTarget != null && click.ClickedTarget.name != "Sell" && click.ClickedTarget.name != "Confirm" && click.ClickedTarget.name != "EmptySprite")
        {
            if(click.ClickedTarget != null && click.ClickedTarget.GetComponent<UpgradesScript>().list.Count > tier && click.ClickedTarget.GetComponent<UpgradesScript>().list[tier].GetComponent<BaseBehaviour>() != null)
            {
                click.ChangeInfoTarget(click.ClickedTarget.GetComponent<UpgradesScript>().list[tier].GetComponent<BaseBehaviour>());
            }
            // Shown even when the bounds check above skips the info change.
            mainTextAnimation.pushText("Can not afford this upgrade");
        }
        else
        {
            click.ChangeInfoTarget(buildOverlay.ActiveTeamList[tier].GetComponent<BaseBehaviour>());
            mainTextAnimation.pushText("Can not afford this mercenary");
        }
    }
}
