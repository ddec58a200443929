/*
 * Handles a click on one send button. The button's parent name is parsed as an index into
 * SendList.sendList. In multiplayer the tier's counter is bumped; otherwise the unit object is
 * queued in toSend. Both branches then announce the send, pay its wood cost and add its income.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SendHandler : MonoBehaviour, IPointerClickHandler {

	public static GameObject itemToSend;
	SendList sendOverlay;
	ResourceHandler resourceHandler;

	Slot slot;
	Animator cameraAnimator;

	TextAnimation mainTextAnimation;
	NetworkScript network;

	void Start () {
		network = GameObject.Find ("NetworkManager").GetComponent <NetworkScript>();
		mainTextAnimation = GameObject.FindWithTag ("TextAnimation").transform.Find ("MainText").GetComponent <TextAnimation> ();
		sendOverlay = GameObject.FindGameObjectWithTag ("sendOverlay").GetComponent<SendList> ();
		cameraAnimator = Camera.main.GetComponent <Animator> ();
		resourceHandler = GameObject.FindWithTag ("MainUI").transform.Find ("ResourcePanel").GetComponent<ResourceHandler> ();
	}

	public void OnPointerClick(PointerEventData pointerEventData) {
		if (network.multiplayer) {
			// The parent must be named with a plain integer within sendList's range; any other
			// name makes int.Parse throw.
			int num = int.Parse (transform.parent.name);
			sendOverlay.AddMultiplayerSend (num);

			// The unit's display name is taken from after the first space, e.g. "3 Goblin" gives
			// "Goblin". With no space, IndexOf returns -1 and the whole name is used.
			mainTextAnimation.pushText ("Sent a " + sendOverlay.sendList [num].gameObject.name.Substring (sendOverlay.sendList[num].gameObject.name.IndexOf (" ") + 1) + " for " 
				+ sendOverlay.sendList [num].gameObject.GetComponent <SendSpecs> ().WoodCost + " ore and gained " 
				+ sendOverlay.sendList [num].gameObject.GetComponent <SendSpecs> ().Income + " income");
			
			// PayWood also refreshes the send overlay, so buttons the player can no longer afford
			// are hidden right after this.
			resourceHandler.PayWood (sendOverlay.sendList [num].gameObject.GetComponent <SendSpecs> ().WoodCost);
			resourceHandler.AddIncome (sendOverlay.sendList [num].gameObject.GetComponent <SendSpecs> ().Income);

		} else {
			int num = int.Parse (transform.parent.name);
			// Single player queues the unit GameObject itself rather than a tier count.
			sendOverlay.AddSend (sendOverlay.sendList [num].gameObject);

			mainTextAnimation.pushText ("Sent a " + sendOverlay.sendList[num].gameObject.name.Substring (sendOverlay.sendList[num].gameObject.name.IndexOf (" ") + 1) + " for " 
				+ sendOverlay.sendList [num].gameObject.GetComponent <SendSpecs> ().WoodCost + " ore and gained " 
				+ sendOverlay.sendList [num].gameObject.GetComponent <SendSpecs> ().Income + " income");
			
			resourceHandler.PayWood (sendOverlay.sendList [num].gameObject.GetComponent <SendSpecs> ().WoodCost);
			resourceHandler.AddIncome (sendOverlay.sendList [num].gameObject.GetComponent <SendSpecs> ().Income);
		}
	}
}
