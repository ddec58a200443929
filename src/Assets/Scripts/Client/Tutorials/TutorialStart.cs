using UnityEngine;

public class TutorialStart : Tutorial {

    bool pressed;

    /// <summary>
    /// Only counts while this step is current; earlier presses are dropped.
    /// </summary>
    public void Press() {
        if (TutorialManager.currentTutorial != null 
            && TutorialManager.currentTutorial.order == this.order) {
            this.pressed = true;
        }
    }

    // Update is called once per frame
    override public void IsHappening () {
        GameObject.Find("GameFlow").GetComponent<GameFlowScript>().BuildingTime = 25;
        //Wait for Play game btn press
        arrow.SetActive(true);
        if (pressed) {
            arrow.SetActive(false);
            TutorialManager.Instance.CompletedTutorial(1);
        }

    }
}
