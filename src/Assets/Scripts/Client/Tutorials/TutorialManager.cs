/*
 * Runs the tutorial as steps keyed by their order numbers. Steps add themselves to the list in
 * Awake. Start hides the dialogue objects and selects order 0, and Update calls the current step's
 * IsHappening every frame. A step finishes by calling CompletedTutorial, which selects the next
 * order. When no step has that order, scene build index 0 is loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialManager : MonoBehaviour {

    public List<Tutorial> tutorials = new List<Tutorial>();
    public Text explanationText;
    private static TutorialManager instance;
    public static Tutorial currentTutorial;
    GameObject dialogue;
    GameObject dialogueBTN;


    public static TutorialManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<TutorialManager>();
            }
            return instance;
        }
    }

    void Start () {
        dialogue = GameObject.Find("TutorialDialogue");
        dialogueBTN = GameObject.Find("TutorialInfoBtn");
        dialogueBTN.SetActive(false);
        dialogue.SetActive(false);
        SetNextTutorial(0);// First tutorial must have 0 order
    }

    void Update () {
        // Unity's object test is false for null or a destroyed step, so nothing runs once no step
        // matches.
        if (currentTutorial) {
            currentTutorial.IsHappening();
        } 
    }

    public void CompletedTutorial(int jump) {
        // The dialogue is shown after every step except order 0.
        if(currentTutorial.order > 0) {
            dialogueBTN.SetActive(false);
            dialogue.SetActive(true);
        }
        SetNextTutorial(currentTutorial.order + jump);
    }

    public void SetNextTutorial(int currentOrder) {

        currentTutorial = GetTutorialByOrder(currentOrder);
        if (!currentTutorial) {
            CompletedAllTutorials();
            return;
        }
        explanationText.text = currentTutorial.explanation;
    }

    public void CompletedAllTutorials() {
        SceneManager.LoadScene(0);
    }

    public Tutorial GetTutorialByOrder(int Order) {
        for (int i = 0; i < tutorials.Count; i++) {
            // The first match wins, so if two steps share an order, the one registered earlier is
            // used.
            if (tutorials[i].order == Order) {
                return tutorials[i];
            }
        }
        return null;
    }
}
