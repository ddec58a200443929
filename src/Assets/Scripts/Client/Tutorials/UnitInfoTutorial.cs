/*
 * Tutorial step that keeps the SwipeManager object inactive and completes as soon as the click
 * handler reports any clicked target.
 */
using UnityEngine;

public class UnitInfoTutorial : Tutorial {
    public UnitInfoTutorial() {

    }

    override public void   IsHappening () {
        arrow.SetActive(true);
        GameObject.Find("GameFlow").GetComponent<GameFlowScript>().BuildingTime = 25;
        // GameObject.Find returns only active objects, so after the first deactivation this branch
        // is skipped.
        if (GameObject.Find("SwipeManager")!= null) {
            GameObject.Find("SwipeManager").SetActive(false);
        }
        //Wait for Click
        if (GameObject.Find("ClickHandler").GetComponent<ClickHandler>().ClickedTarget != null) {
            arrow.SetActive(false);
            TutorialManager.Instance.CompletedTutorial(1);
        }

    }
}
