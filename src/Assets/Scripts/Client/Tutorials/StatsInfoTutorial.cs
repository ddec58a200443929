/*
 * Tutorial step with two press entry points, each setting its own flag under the same current-step
 * check. Either flag on its own completes the step.
 */
using UnityEngine;

public class StatsInfoTutorial : Tutorial {

    bool pressed1;
    bool pressed2;
    public StatsInfoTutorial() {
    }

        public void Press1() {
        // A press made while another step is current is dropped, not stored for later.
        if (TutorialManager.currentTutorial != null
            && TutorialManager.currentTutorial.order == this.order) {
            this.pressed1 = true;
        }
    }
        public void Press2() {
        if (TutorialManager.currentTutorial != null
            && TutorialManager.currentTutorial.order == this.order) {
            this.pressed2 = true;
        }
    }
    // Update is called once per frame
    override public void IsHappening () {
        //Wait for Click
        arrow.SetActive(true);
        GameObject.Find("GameFlow").GetComponent<GameFlowScript>().BuildingTime = 25;
        // Only one of the two presses is needed to advance.
        if (pressed1 || pressed2) {
            arrow.SetActive(false);
            TutorialManager.Instance.CompletedTutorial(1);
        }

    }
}
