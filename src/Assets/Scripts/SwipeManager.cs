/*
 * Each frame, turns a press and release of mouse button 0 into one Swipe value. Other scripts read
 * it from the static field during that frame.
 */
using UnityEngine;

// Reads a press and release of the pointer as a swipe in the direction it travelled furthest
public class SwipeManager : MonoBehaviour {

	public static Swipe swipeDirection;

	[SerializeField] float minSwipeDistance = 50f;

	Vector3 pressPosition;
	bool pressed;

	void Update () {
		// Cleared every frame, so a swipe is visible for one frame only.
		swipeDirection = Swipe.None;
		if (Input.GetMouseButtonDown (0)) {
			pressPosition = Input.mousePosition;
			pressed = true;
		}
		if (Input.GetMouseButtonUp (0) && pressed) {
			pressed = false;
			float x = Input.mousePosition.x - pressPosition.x;
			float y = Input.mousePosition.y - pressPosition.y;
			if (Mathf.Abs (x) < minSwipeDistance && Mathf.Abs (y) < minSwipeDistance) {
				return;
			}
			// Press at (100,100), release at (160,130): x = 60 passes the 50 minimum, and 60 > 30
			// gives Right; equal distances count as vertical.
			if (Mathf.Abs (x) > Mathf.Abs (y)) {
				swipeDirection = x > 0 ? Swipe.Right : Swipe.Left;
			} else {
				swipeDirection = y > 0 ? Swipe.Up : Swipe.Down;
			}
		}
	}

	void OnDisable () {
		swipeDirection = Swipe.None;
		pressed = false;
	}
}
