/*
 * Tutorial step that completes once the SendList on the object tagged sendOverlay holds at least
 * one entry, then hides the arrow and advances.
 */
using UnityEngine;

public class SendTutorial : Tutorial {

    public SendTutorial() {
    }

    // Update is called once per frame
    override public void IsHappening () {
        arrow.SetActive(true);
        GameObject.Find("GameFlow").GetComponent<GameFlowScript>().BuildingTime = 25;
        //Wait for Selecting
        if (GameObject.FindWithTag("sendOverlay").GetComponent<SendList>().toSend.Count > 0) {
            arrow.SetActive(false);
            TutorialManager.Instance.CompletedTutorial(1);
        }
        
    }
}
