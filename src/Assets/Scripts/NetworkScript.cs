/*
 * Keeps a player's online state alive across scene loads and runs a multiplayer match's real-time
 * link. A MatchFoundMessage picks out the opponent, tells the UI, and configures and connects
 * GameSparksRTUnity. The link then calls back OnRTReady, which starts the game, and
 * OnPacketReceived, which routes each packet by op code. Scores go out as LogEventRequests: single
 * player posts stored best waves, and multiplayer moves the rating of the difficulty played by one
 * point.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.RT;
using UnityEngine;

// Keeps the player's online state between scenes and runs the real-time session of a multiplayer match
public class NetworkScript : MonoBehaviour {

	public enum Step { }

	public bool multiplayer;
	public bool matchFinished;
	public string playerName, playerID, opponentName, matchID;
	/// <summary>
	/// Null until a match is found; it holds the opponent's peer id in the real-time session.
	/// </summary>
	public int? opponentPeerID;

	string challengeID;
	float difficulty = 1f;
	int myNormalRating, myHardRating, myImpossibleRating;
	GameSparksRTUnity gameSparksRTUnity;

	public string ChallengeID { get => challengeID; set => challengeID = value; }
	public float Difficulty { get => difficulty; set => difficulty = value; }
	public int MyNormalRating { get => myNormalRating; set => myNormalRating = value; }
	public int MyHardRating { get => myHardRating; set => myHardRating = value; }
	public int MyImpossibleRating { get => myImpossibleRating; set => myImpossibleRating = value; }
	public GameSparksRTUnity GameSparksRTUnity { get => gameSparksRTUnity; }

	void Awake () {
		DontDestroyOnLoad (gameObject);
		gameSparksRTUnity = GetComponent<GameSparksRTUnity> ();
		// Subscribed once here and removed in OnDestroy, so the static listener never calls a
		// destroyed object.
		MatchFoundMessage.Listener += OnMatchFound;
	}

	void OnDestroy () {
		MatchFoundMessage.Listener -= OnMatchFound;
	}

	void OnMatchFound (MatchFoundMessage message) {
		//found through matchmaking or an accepted challenge
		matchID = message.MatchId;
		foreach (MatchFoundMessage._Participant participant in message.Participants) {
			// playerID must already hold this player's id; every other participant is taken as the
			// opponent, the last one winning if there are several.
			if (participant.Id != playerID) {
				opponentName = participant.DisplayName;
				opponentPeerID = participant.PeerId;
			}
		}
		FindObjectOfType<UI> ().MatchFound (opponentName);
		multiplayer = true;
		matchFinished = false;
		//counted as a loss at the next login unless the match gets recorded
		PlayerPrefs.SetInt ("matchRecorded", 2);
		// Configure must precede Connect so the callbacks are in place before the link opens.
		gameSparksRTUnity.Configure (message.Host, (int)message.Port, message.AccessToken, OnRTReady, OnPacketReceived);
		gameSparksRTUnity.Connect ();
	}

	void OnRTReady (bool ready) {
		if (ready) {
			FindObjectOfType<UI> ().StartMultiPlayerGame ();
		}
	}

	void OnPacketReceived (RTPacket packet) {
		DataGatherer dataGatherer = GetComponent<DataGatherer> ();
		// Packets go to the DataGatherer on this same object, or the chat panel; any other op code
		// is ignored.
		switch (packet.OpCode) {
		case 2:
			dataGatherer.updateData (packet);
			break;
		case 3:
			dataGatherer.updateSendList (packet);
			break;
		case 4:
			dataGatherer.PlayerReady (packet);
			break;
		case (int)OpCodes.chatMessage:
			GameObject.Find ("ChatPanel").GetComponent<ChatHandler> ().OnMessageRecieved (packet);
			break;
		}
	}

	public void SaveSingleplayerScore () {
		PostScore ("HS_SINGLE_NORMAL", "SINGLE_NORMAL", "BestNormal");
		PostScore ("HS_SINGLE_HARD", "SINGLE_HARD", "BestHard");
		PostScore ("HS_SINGLE_IMPOSSIBLE", "SINGLE_IMPOSSIBLE", "BestImpossible");
	}

	void PostScore (string eventKey, string attribute, string bestWaveKey) {
		// A difficulty with no stored best wave is skipped, so only difficulties actually played
		// are posted.
		if (PlayerPrefs.HasKey (bestWaveKey)) {
			PostScore (eventKey, attribute, PlayerPrefs.GetInt (bestWaveKey));
		}
	}

	void PostScore (string eventKey, string attribute, int score) {
		new LogEventRequest ().SetEventKey (eventKey)
			.SetEventAttribute (attribute, score)
			.Send ((response) => {
				// A failed post is only printed; nothing retries it or rolls back a rating.
				if (response.HasErrors) {
					print (response.Errors.JSON.ToString ());
				}
			});
	}

	public void SaveMultiplayerScore (bool won) {
		//one rating point won or lost for the difficulty played
		int change = won ? 1 : -1;
		// Exact float comparison: 1 is normal and 1.2 is hard; any other value counts as
		// impossible.
		if (Difficulty == 1f) {
			// Clamped at zero: a loss at rating 0 gives max(0, -1) = 0.
			MyNormalRating = Mathf.Max (0, MyNormalRating + change);
			PostScore ("HS_MULTI_NORMAL", "MULTI_NORMAL", MyNormalRating);
		} else if (Difficulty == 1.2f) {
			MyHardRating = Mathf.Max (0, MyHardRating + change);
			PostScore ("HS_MULTI_HARD", "MULTI_HARD", MyHardRating);
		} else {
			MyImpossibleRating = Mathf.Max (0, MyImpossibleRating + change);
			PostScore ("HS_MULTI_IMPOSSIBLE", "MULTI_IMPOSSIBLE", MyImpossibleRating);
		}
	}
}
