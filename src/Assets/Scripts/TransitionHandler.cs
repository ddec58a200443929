using UnityEngine;

// Turns swipes into camera transitions between the build, worker, king and multiplayer screens
public class TransitionHandler : MonoBehaviour {

	Animator cameraAnimator;
	GameFlowScript gameFlow;

	void Start () {
		cameraAnimator = GetComponent <Animator> ();
		gameFlow = GameObject.Find ("GameFlow").GetComponent <GameFlowScript> ();
	}

	void Update () {
		if (SwipeManager.swipeDirection == Swipe.None) {
			return;
		}
		cameraAnimator.SetTrigger ("Swipe" + SwipeManager.swipeDirection.ToString ());
		if (SwipeManager.swipeDirection == Swipe.Down) {
			gameFlow.NextWaveSwipe = true;
		}
		//give the camera loop time to react to the new screen
		gameFlow.CameraMoveTime = 1f;
	}

	public void ResetTriggers () {
		if (cameraAnimator == null) {
			cameraAnimator = GetComponent <Animator> ();
		}
		cameraAnimator.ResetTrigger ("SwipeUp");
		cameraAnimator.ResetTrigger ("SwipeDown");
		cameraAnimator.ResetTrigger ("SwipeLeft");
		cameraAnimator.ResetTrigger ("SwipeRight");
		cameraAnimator.ResetTrigger ("BuildPhaseStarted");
	}
}
