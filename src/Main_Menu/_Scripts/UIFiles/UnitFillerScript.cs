using UnityEngine;

public class UnitFillerScript : MonoBehaviour {

	public void ActivateAll(){
		//show every unit entry in the team inspector again
		foreach (Transform unit in transform) {
			unit.gameObject.SetActive (true);
		}
	}
}
