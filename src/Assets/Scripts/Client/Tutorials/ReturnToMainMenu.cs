/*
 * Tutorial step finished by a press: Press sets the flag only while this step is current, and
 * IsHappening, run each frame by the manager, then hides the arrow and advances one order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReturnToMainMenu : Tutorial {

    bool pressed;

    public ReturnToMainMenu() {
    }

        public void Press() {
        if (TutorialManager.currentTutorial != null
            && TutorialManager.currentTutorial.order == this.order) {
            this.pressed = true;
        }
    }

    // Update is called once per frame
    override public void   IsHappening () {
        //Wait for Click
        arrow.SetActive(true);
        GameObject.Find("GameFlow").GetComponent<GameFlowScript>().BuildingTime = 25;
        if (pressed) {
            arrow.SetActive(false);
            TutorialManager.Instance.CompletedTutorial(1);
        }

    }
}
