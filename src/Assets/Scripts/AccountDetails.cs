/*
 * Holds a player name and ID on a component whose game object is kept when scenes change, so the
 * values persist across scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using GameSparks.Core;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class AccountDetails : MonoBehaviour {

	string playerName = string.Empty;
	public string PlayerName {
		get {
			return playerName;
		}
		set {
			playerName = value;
		}
	}

	string playerID = string.Empty;
	public string PlayerId {
		get {
			return playerID;
		}
		set {
			playerID = value;
		}
	}

	void Start () {
		DontDestroyOnLoad (transform.gameObject);
	}

}
