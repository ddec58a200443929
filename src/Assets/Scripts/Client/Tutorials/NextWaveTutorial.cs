/*
 * Tutorial step that waits for a downward swipe, then sets the camera move time to 1, sets
 * NextWaveSwipe on the game flow, hides the arrow and advances one order.
 */
using UnityEngine;

public class NextWaveTutorial : Tutorial {
    public NextWaveTutorial() {
    }

    // Update is called once per frame
    override public void IsHappening () {
        arrow.SetActive(true);
        GameObject.Find("GameFlow").GetComponent<GameFlowScript>().BuildingTime = 25;
        //Wait for Swiping
        if (SwipeManager.swipeDirection == Swipe.Down) {
            GameObject.Find("GameFlow").GetComponent<GameFlowScript>().CameraMoveTime = 1f;
            GameObject.Find("GameFlow").GetComponent<GameFlowScript>().NextWaveSwipe = true;
            arrow.SetActive(false);
            TutorialManager.Instance.CompletedTutorial(1);
        }
    }
}
