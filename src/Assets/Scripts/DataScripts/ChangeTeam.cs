/*
 * Lets the player switch which team's units the build overlay offers. Each switch charges 200 Wood
 * when the bank holds that much, though the messages call it ore. Start looks up the build
 * overlay, resource panel, main text animation and game flow objects by name or tag, so every
 * public method relies on Start having run first. Each change method gathers the child GameObjects
 * under one team's Transform, stores the team name in gameFlow.currentTeam and passes the list to
 * the overlay's ChangeTeam. The prophet switch instead passes a random mix of units taken from the
 * four team lists plus the spec list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeTeam : MonoBehaviour {

	/// <summary>
	/// Parents whose direct children are each team's units; foreach over a Transform yields only
	/// direct children, in hierarchy order.
	/// </summary>
	public Transform HumanTeam;
	public Transform OrcTeam;
	public Transform natureTeam;
	public Transform undeadTeam;
	public Transform specOps;
	
	/// <summary>
	/// Unit lists built from those parents; each change method rebuilds its own list on every call,
	/// while MakeProphetTeam fills only the lists that are still null.
	/// </summary>
	private List<GameObject> Humans;
	private List<GameObject> Orcs;
	private List<GameObject> nature;
	private List<GameObject> undead;
	private List<GameObject> spec;

	ResourceHandler bank;
	LegionnaireList buildOverlay;
	TextAnimation mainTextAnimation;
	GameFlowScript gameFlow;

	/// <summary>
	/// GameObject.Find returns null when no object has that exact name, and the chained
	/// GetComponent call then throws a NullReferenceException.
	/// </summary>
	void Start(){
		buildOverlay = GameObject.Find ("Build Overlay").GetComponent<LegionnaireList> ();
		bank = GameObject.Find ("ResourcePanel").GetComponent<ResourceHandler> ();
		mainTextAnimation = GameObject.FindWithTag("TextAnimation").transform.Find("MainText").GetComponent<TextAnimation> ();
		gameFlow = GameObject.Find ("GameFlow").GetComponent<GameFlowScript> ();
	}

	public void changeToHuman(){ 
		
        if (gameFlow.currentTeam != "Human")       //Unless the humans are active already
        {
			// A switch goes ahead when the bank holds 200 Wood or the overlay's active list is
			// empty. With Wood 150 and an empty list, the team changes for free and no message is
			// shown. With Wood 250, 200 is paid even if the list is empty, leaving 50.
			if(bank.Wood >= 200 || buildOverlay.ActiveTeamList.Count == 0){
				if(bank.Wood >= 200){
					bank.PayWood(200);
					mainTextAnimation.pushText("Changed team to Humans and paid 200 ore");
				}
				Humans = new List<GameObject>();

				foreach(Transform t in HumanTeam){
					Humans.Add(t.gameObject);
				}
				
				// The team name and new list are applied only if the object tagged buildOverlay
				// has a LegionnaireList; this is a separate lookup from the buildOverlay field
				// found by name in Start.
				if (GameObject.FindWithTag("buildOverlay").GetComponent<LegionnaireList>() != null)
				{
					gameFlow.currentTeam = "Human";
					GameObject.FindWithTag("buildOverlay").GetComponent<LegionnaireList>().ChangeTeam(Humans);
				}
			}else{
				mainTextAnimation.pushText("Not Enough Ores");
			}
        }
        else
        {
			mainTextAnimation.pushText("Human team already active");
        }
	}
	
	/// <summary>
	/// Same flow as changeToHuman, using OrcTeam and the name "Orc".
	/// </summary>
	public void changeToOrc(){
        if (gameFlow.currentTeam != "Orc")       //Unless the Orcs are active already
        {
			if(bank.Wood >= 200 || buildOverlay.ActiveTeamList.Count == 0){
				if(bank.Wood >= 200){
					bank.PayWood(200);
					mainTextAnimation.pushText("Changed team to Orcs and paid 200 ore");
				}
				Orcs = new List<GameObject>();

				foreach(Transform t in OrcTeam){
					Orcs.Add(t.gameObject);
				}
				
				if (GameObject.FindWithTag("buildOverlay").GetComponent<LegionnaireList>() != null)
				{
					gameFlow.currentTeam = "Orc";
					GameObject.FindWithTag("buildOverlay").GetComponent<LegionnaireList>().ChangeTeam(Orcs);
				}
			}else{
				mainTextAnimation.pushText("Not Enough Ores");
			}
        }
        else
        {
			mainTextAnimation.pushText("Orc team already active");
        }
	}
	
	/// <summary>
	/// Same flow as changeToHuman, using natureTeam and the name "Nature".
	/// </summary>
	public void ChangeToNature(){
        if (gameFlow.currentTeam != "Nature")       //Unless the nature team is active already
        {
			if(bank.Wood >= 200 || buildOverlay.ActiveTeamList.Count == 0){
				if(bank.Wood >= 200){
					bank.PayWood(200);
					mainTextAnimation.pushText("Changed team to Nature and paid 200 ore");
				}
				
				nature = new List<GameObject>();
				foreach(Transform t in natureTeam){
					nature.Add(t.gameObject);
				}
				
				if (GameObject.FindWithTag("buildOverlay").GetComponent<LegionnaireList>() != null)
				{
					gameFlow.currentTeam = "Nature";
					GameObject.FindWithTag("buildOverlay").GetComponent<LegionnaireList>().ChangeTeam(nature);
				}
			}else{
				mainTextAnimation.pushText("Not Enough Ores");
			}
		}
        else
        {
			mainTextAnimation.pushText("Nature team already active");
        }
	}
	
	/// <summary>
	/// Same flow as changeToHuman, using undeadTeam and the name "Undead".
	/// </summary>
	public void ChangeToUndead(){
        if (gameFlow.currentTeam != "Undead")       //Unless the Undead are active already
        {
			if(bank.Wood >= 200 || buildOverlay.ActiveTeamList.Count == 0){
				if(bank.Wood >= 200){
					bank.PayWood(200);
					mainTextAnimation.pushText("Changed team to Undead and paid 200 ore");
				}
				undead = new List<GameObject>();

				foreach(Transform t in undeadTeam){
					undead.Add(t.gameObject);
				}
				
				if (GameObject.FindWithTag("buildOverlay").GetComponent<LegionnaireList>() != null)
				{
					gameFlow.currentTeam = "Undead";
					GameObject.FindWithTag("buildOverlay").GetComponent<LegionnaireList>().ChangeTeam(undead);
				}			
			}else{
				mainTextAnimation.pushText("Not Enough Ores");
			}
		}
        else
        {
			mainTextAnimation.pushText("Undead team already active");
        }
	}
	
    /// <summary>
    /// Has no current-team check, so each call rolls a new random team and charges again while Wood
    /// is at least 200.
    /// </summary>
    public void changeToProphet() {
        if (bank.Wood >= 200 || buildOverlay.ActiveTeamList.Count == 0) {
            if (bank.Wood >= 200) {
                bank.PayWood(200);
                mainTextAnimation.pushText("Changed team to Prohpet and paid 200 ore");
            }

            if (GameObject.FindWithTag("buildOverlay").GetComponent<LegionnaireList>() != null) {
                gameFlow.currentTeam = "Prophet";
                GameObject.FindWithTag("buildOverlay").GetComponent<LegionnaireList>().ChangeTeam(MakeProphetTeam());
            }
        } else {
            mainTextAnimation.pushText("Not Enough Ores");
        }
    }

    /// <summary>
    /// Fills six slots. Slot i takes the unit at index i from one randomly chosen team, so every
    /// team list needs at least six children.
    /// </summary>
    private List<GameObject> MakeProphetTeam() {
        if (Humans == null)       //Caches the humans
        {
            Humans = new List<GameObject>();

            foreach (Transform t in HumanTeam) {
                Humans.Add(t.gameObject);
            }
        }

        if (Orcs == null)       //Caches the Orcs
        {
            Orcs = new List<GameObject>();

            foreach (Transform t in OrcTeam) {
                Orcs.Add(t.gameObject);
            }
        }

        if (nature == null) {
            nature = new List<GameObject>();
            foreach (Transform t in natureTeam) {
                nature.Add(t.gameObject);
            }
        }

        if (undead == null) {
            undead = new List<GameObject>();
            foreach (Transform t in undeadTeam) {
                undead.Add(t.gameObject);
            }
        }
        if (spec == null) {
            spec = new List<GameObject>();
            foreach (Transform t in specOps) {
                spec.Add(t.gameObject);
            }        }
        List<GameObject> prophetList = new List<GameObject>();
        for (int i = 0; i < 6; i++) {
            // The integer Random.Range excludes its upper bound, so randomID is 0 to 3, picking
            // Humans, Orcs, nature or undead.
            int randomID = Random.Range(0, 4);
            if (i == 5) {
                // The last slot has a 1-in-10 chance of taking spec[0] in place of a team unit.
                if (Random.Range(0, 10) == 7) {
                    prophetList.Add(spec[0]);
                } else if (randomID == 0 && Humans[i] != null) {
                    prophetList.Add(Humans[i]);
                } else if (randomID == 1 && Orcs[i] != null) {
                    prophetList.Add(Orcs[i]);
                } else if (randomID == 2 && nature[i] != null) {
                    prophetList.Add(nature[i]);
                } else if (randomID == 3 && undead[i] != null) {
                    prophetList.Add(undead[i]);
                }
            } else {
                if (randomID == 0 && Humans[i] != null) {
                    prophetList.Add(Humans[i]);
                } else if (randomID == 1 && Orcs[i] != null) {
                    prophetList.Add(Orcs[i]);
                } else if (randomID == 2 && nature[i] != null) {
                    prophetList.Add(nature[i]);
                } else if (randomID == 3 && undead[i] != null) {
                    prophetList.Add(undead[i]);
                }
            }
        }
        // Slots keep their index order, so entry k comes from team index k only until a slot is
        // skipped.
        return prophetList;
    }
}
