/*
 * Tutorial step completed by a press. Unlike most steps it leaves the build timer alone, and on
 * completion it disables the main camera's TransitionHandler before advancing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamTutorial: Tutorial {
    bool pressed;
    public TeamTutorial() {
    }

    public void Press() {
        // The press counts only during this step.
        if(TutorialManager.currentTutorial != null
            && TutorialManager.currentTutorial.order == this.order) {
            this.pressed = true;
        }
    }

    // Update is called once per frame
    override public void IsHappening () {
        //Wait for Click
        arrow.SetActive(true);
        if (pressed) {
            arrow.SetActive(false);
            Camera.main.GetComponent<TransitionHandler>().enabled = false;
            TutorialManager.Instance.CompletedTutorial(1);
        }

    }
}
