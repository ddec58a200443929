/*
 * Drives the send overlay. Start collects the children of sends as the tier list. SetTiers builds
 * the twelve icon and background Image lists on first use, copies the tier sprites into them, and
 * then checks affordability. UpdateCanAffordSend writes cost and income labels and hides buttons
 * whose wood cost exceeds current wood. Chosen sends are stored as objects in toSend or as
 * per-tier counts in multiplayerSends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SendList : MonoBehaviour {

	public Transform sends;

	[System.NonSerialized]
	public List <GameObject> sendList;

	public List <GameObject> toSend;
	/// <summary>
	/// One counter per tier slot, matching the twelve slots InitImages reads.
	/// </summary>
	public int [] multiplayerSends = new int [12];

	List <Image> images;
	List <Image> backgroundImages;

	[System.NonSerialized]
	public List <GameObject> CurrentTeam;

	Color transparent = new Color (0, 0, 0, 0);

	ResourceHandler resourceHandler;

	GameObject target;

	void Start () {
		sendList = new List <GameObject> ();
		foreach (Transform send in sends) {
			sendList.Add (send.gameObject);
		}
		SetTiers (sendList);
	}

	public void UpdateCanAffordSend () {
		resourceHandler = GameObject.FindWithTag ("MainUI").transform.Find ("ResourcePanel").GetComponent<ResourceHandler> ();
		// sendList stays null until this component's Start runs, and other scripts may call in
		// before then, so the check makes that call a no-op.
		if (sendList != null) {
			for (int i = 0; i < sendList.Count; i++) {
				// images holds exactly twelve entries, so more than twelve children under sends
				// would index past its end.
				Image sendImage = images [i];
				transform.GetChild (0).Find ("Prices").transform.GetChild (i).GetComponent <Text> ().text = sendList [i].GetComponent <SendSpecs> ().WoodCost.ToString ();
				transform.GetChild (0).Find ("Prices").transform.GetChild (i).GetComponent <Text> ().color = Color.red;
				transform.GetChild (0).Find ("Incomes").transform.GetChild (i).GetComponent <Text> ().text = sendList [i].GetComponent <SendSpecs> ().Income.ToString ();
				transform.GetChild (0).Find ("Incomes").transform.GetChild (i).GetComponent <Text> ().color = Color.green;

				// E.g. with 30 wood and a cost of 40, the icon becomes invisible and ignores
				// clicks; at 40 wood it shows again.
				if (resourceHandler.Wood < sendList [i].GetComponent <SendSpecs> ().WoodCost) {
					sendImage.color = transparent;
					sendImage.raycastTarget = false;

				} else {
					sendImage.color = Color.white;
					sendImage.raycastTarget = true;
				}
			}
		}
	}

	public void AddSend (GameObject unit) {
		toSend.Add (unit);
	}

	public void AddMultiplayerSend (int tier) {
		multiplayerSends [tier]++;
	}

	/// <summary>
	/// The parameter supplies the sprites, but the affordability pass afterwards reads the sendList
	/// field.
	/// </summary>
	public void SetTiers (List <GameObject> sendList) {
		if (images == null) {
			InitImages ();
		}
		UpdateSendImages (sendList);
		UpdateCanAffordSend();
	}

	void InitImages () {
		images = new List <Image>();
		backgroundImages = new List <Image>();
		for (int i = 0; i < 12; i++) {
			// Under child 0, the second child holds the button icons and the first holds their
			// backgrounds, with each slot's Image on its first child.
			images.Add (transform.GetChild (0).GetChild (1).GetChild (i).GetChild (0).GetComponent <Image>());
			backgroundImages.Add (transform.GetChild (0).GetChild (0).GetChild (i).GetChild (0).GetComponent <Image>());
		}
	}

	void UpdateSendImages (List <GameObject> tierList) {
		int num = 0;
		foreach (Image img in images) {
			img.sprite = tierList[num].GetComponent <Image>().sprite;
			// Tiers whose sprite is named "EmptySprite" are hidden and unclickable; tierList needs
			// at least twelve entries.
			if (tierList [num].GetComponent <Image> ().sprite.name == "EmptySprite") {
				img.color = transparent;
				img.raycastTarget = false;
			} else {
				img.color = Color.white;
				img.raycastTarget = true;
			}
			num++;
		}
		num = 0;
		foreach (Image img in backgroundImages) {
			img.sprite = tierList[num].GetComponent <Image>().sprite;
			if (tierList [num].GetComponent <Image> ().sprite.name == "EmptySprite") {
				img.color = transparent;
			} else {
				// Backgrounds of filled slots draw the same sprite in black.
				img.color = Color.black;
			}
			num++;
		}
	}
}
