using UnityEngine;

public class TutorialInfoText : Tutorial {

    GameObject swipeManager;

    public TutorialInfoText() {
    }

    // Keep the swipe manager while it is active: an inactive one cannot be found by name
    void Start () {
        swipeManager = GameObject.Find("SwipeManager");
    }

    // Update is called once per frame
    override public void IsHappening () {
        GameObject.Find("GameFlow").GetComponent<GameFlowScript>().BuildingTime = 25;
        // Reactivated every frame because UnitInfoTutorial turns this object off, and Find cannot
        // locate it once inactive.
        Camera.main.GetComponent<TransitionHandler>().enabled = false;
        swipeManager.SetActive(true);
        //Wait for Swiping
        if (SwipeManager.swipeDirection == Swipe.Down) {
            TutorialManager.Instance.CompletedTutorial(1);
        }
    }
}
