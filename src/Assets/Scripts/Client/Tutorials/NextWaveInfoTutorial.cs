/*
 * Tutorial step finished by a press: Press latches a flag, and the next per-frame IsHappening call
 * then hides the arrow and advances the manager.
 */
using UnityEngine;

public class NextWaveInfoTutorial : Tutorial {

    bool pressed;
    public NextWaveInfoTutorial() {
    }

        public void Press() {
        // A press counts only while the manager's current step has this step's order, so presses
        // made before this step began are ignored.
        if (TutorialManager.currentTutorial != null
            && TutorialManager.currentTutorial.order == this.order) {
            this.pressed = true;
        }
    }
    // Update is called once per frame
    override public void IsHappening () {
        //Wait for Click
        arrow.SetActive(true);
        GameObject.Find("GameFlow").GetComponent<GameFlowScript>().BuildingTime = 25;
        if (pressed) {
            arrow.SetActive(false);
            TutorialManager.Instance.CompletedTutorial(1);
        }

    }
}
