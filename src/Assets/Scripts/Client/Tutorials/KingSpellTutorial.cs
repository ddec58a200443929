/*
 * Tutorial step that shows its arrow and waits for the click handler to report a clicked target,
 * then hides the arrow and advances the manager one order.
 */
using UnityEngine;

public class KingSpellTutorial : Tutorial {

    public KingSpellTutorial() {}

    // Update is called once per frame
    override public void IsHappening () {
        arrow.SetActive(true);
        GameObject.Find("GameFlow").GetComponent<GameFlowScript>().BuildingTime = 25;
        
        //Wait for click
        if (GameObject.Find("ClickHandler").GetComponent<ClickHandler>().ClickedTarget != null
            && GameObject.Find("ClickHandler").GetComponent<ClickHandler>().ClickedTarget.name == "King") {
            // Only a target named exactly King gets here; clicks on any other target leave the
            // step waiting.
            arrow.SetActive(false);
            TutorialManager.Instance.CompletedTutorial(1);
        }

    }
}
