/*
 * Tutorial step that waits for a leftward swipe, then hides the arrow, plays the camera's
 * SwipeLeft animation, sets the camera move time to 1, grants 80 gold and advances.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeTutorial : Tutorial {

    public UpgradeTutorial() {
    }

    // Update is called once per frame
    override public void IsHappening () {
        // Forces normal time speed on every frame while this step is current.
        Time.timeScale = 1f;
        arrow.SetActive(true);
        GameObject.Find("GameFlow").GetComponent<GameFlowScript>().BuildingTime = 25;
        //Wait for Swiping
        if (SwipeManager.swipeDirection == Swipe.Left) {
            arrow.SetActive(false);
            Camera.main.GetComponent<Animator>().SetTrigger("SwipeLeft");
            GameObject.Find("GameFlow").GetComponent<GameFlowScript>().CameraMoveTime = 1f;
            GameObject.Find("ResourcePanel").GetComponent<ResourceHandler>().AddGold(80);
            TutorialManager.Instance.CompletedTutorial(1);
        }
    }
}
