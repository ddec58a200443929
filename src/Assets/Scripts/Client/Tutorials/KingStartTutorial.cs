/*
 * Tutorial step that waits for an upward swipe. On that swipe it unlocks the worker buttons, hides
 * the arrow, plays the camera's SwipeUp animation, sets the camera move time to 1.5, grants 50
 * wood and advances one order.
 */
using UnityEngine;
using UnityEngine.UI;

public class KingStartTutorial : Tutorial {

    public KingStartTutorial() {
    }

    // Update is called once per frame
    override public void IsHappening () {
        arrow.SetActive(true);
        GameObject.Find("GameFlow").GetComponent<GameFlowScript>().BuildingTime = 25;
        if (SwipeManager.swipeDirection == Swipe.Up) {
            // Re-enables the two buttons that WorkerTutorial makes non-interactable while it runs.
            GameObject.Find("UpgradeWorkers").GetComponent<Button>().interactable = true;
            GameObject.Find("BuyWorkerButton").GetComponent<Button>().interactable = true;
            arrow.SetActive(false);
            Camera.main.GetComponent<Animator>().SetTrigger("SwipeUp");
            GameObject.Find("GameFlow").GetComponent<GameFlowScript>().CameraMoveTime = 1.5f;
            GameObject.Find("ResourcePanel").GetComponent<ResourceHandler>().AddWood(50);
            TutorialManager.Instance.CompletedTutorial(1);
        }

    }
}
