/*
 * Tutorial step that waits for a rightward swipe, then hides its arrow, triggers the camera's
 * SwipeRight animation, sets the camera move time to 1.5 and advances one order.
 */
using UnityEngine;

public class MultiPScreenTutorial : Tutorial {

    public MultiPScreenTutorial() {
    }

    // Update is called once per frame
    override public void IsHappening() {
        arrow.SetActive(true);
        GameObject.Find("GameFlow").GetComponent<GameFlowScript>().BuildingTime = 25;
        if (SwipeManager.swipeDirection == Swipe.Right) {
            arrow.SetActive(false);
            Camera.main.GetComponent<Animator>().SetTrigger("SwipeRight");
            GameObject.Find("GameFlow").GetComponent<GameFlowScript>().CameraMoveTime = 1.5f;
            TutorialManager.Instance.CompletedTutorial(1);
        }
    }
}
