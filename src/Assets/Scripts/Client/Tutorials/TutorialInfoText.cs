using UnityEngine;

public class TutorialInfoText : Tutorial {

    public TutorialInfoText() {
    }

    // Update is called once per frame
    override public void IsHappening () {
        GameObject.Find("GameFlow").GetComponent<GameFlowScript>().BuildingTime = 25;
        Camera.main.GetComponent<TransitionHandler>().enabled = false;
        GameObject.Find("SwipeManager").SetActive(true);
        //Wait for Swiping
        if (SwipeManager.swipeDirection == Swipe.Down) {
            TutorialManager.Instance.CompletedTutorial(1);
        }
    }
}
