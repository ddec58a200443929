using UnityEngine;

// Mines ore for the player, bringing the current ore income every tick
public class WorkerBehaviour : MonoBehaviour {

	public int timeBetweenMineralTicks = 5;
	[System.NonSerialized]
	public float timeToNextTick;

	ResourceHandler bank;

	void Start () {
		//keep workers under the spawner so the game flow can find them
		transform.SetParent (GameObject.Find ("WorkerSpawner").transform);
		bank = GameObject.Find ("ResourcePanel").GetComponent <ResourceHandler> ();
		timeToNextTick = timeBetweenMineralTicks;
	}

	void Update () {
		timeToNextTick -= Time.deltaTime;
		if (timeToNextTick <= 0f) {
			bank.AddWood (bank.WoodIncome);
			timeToNextTick = timeBetweenMineralTicks;
		}
	}
}
