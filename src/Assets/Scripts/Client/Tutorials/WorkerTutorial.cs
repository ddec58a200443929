/*
 * Tutorial step that locks the buy-worker and upgrade-workers buttons while it waits for a press,
 * then unlocks them, hides the arrow and advances one order.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorkerTutorial : Tutorial {

    bool pressed;

    public WorkerTutorial() {
    }

        public void Press() {
        if (TutorialManager.currentTutorial != null
            && TutorialManager.currentTutorial.order == this.order) {
            this.pressed = true;
        }
    }

    // Update is called once per frame
    override public void IsHappening () {
        arrow.SetActive(true);
        // This runs again on every frame, so anything that re-enables these buttons during the
        // step is undone on the next frame.
        GameObject.Find("BuyWorkerButton").GetComponent<Button>().interactable = false;
        GameObject.Find("UpgradeWorkers").GetComponent<Button>().interactable = false;
        GameObject.Find("GameFlow").GetComponent<GameFlowScript>().BuildingTime = 25;
        if (pressed) {
            // The buttons are restored before advancing, because IsHappening is no longer called
            // on this step once the manager moves on.
            GameObject.Find("BuyWorkerButton").GetComponent<Button>().interactable = true;
            GameObject.Find("UpgradeWorkers").GetComponent<Button>().interactable = true;
            arrow.SetActive(false);
            TutorialManager.Instance.CompletedTutorial(1);
        }

    }
}
