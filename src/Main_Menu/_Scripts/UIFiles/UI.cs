/*
 * Runs the main menu: it finds and hides its windows on start, switches between them when buttons
 * are pressed or Escape is hit, and uses GameSparks for login, registration, the store balance,
 * matchmaking, friend challenges, friends lists and leaderboards. Start finds or creates the
 * NetworkManager and AccountDetails objects. Player name, id, difficulty, challenge id and ratings
 * are then stored on that NetworkScript. The game scene is preloaded in the background from Start
 * and is only shown when a start method releases it. Server replies arrive in callbacks that write
 * to the same window fields, so every public method assumes Start has already run.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using GameSparks;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class UI : MonoBehaviour {

	//externals
	[NonSerialized]
	public GameObject returnButton;
    public GameObject AccountDetailsPrefab;
    /// <summary>
    /// Serialized as true, so the menu counts as offline until TryToLogin passes its version check.
    /// StartOffline and LogOut set it back to true. The store, leaderboard and incoming challenge
    /// code all branch on this value.
    /// </summary>
    [SerializeField] bool offline = true;

    public bool Offline
    {
        get { return offline; }
        set { offline = value; }
    }
    /// <summary>
    /// These are NonSerialized, so the Inspector never sets them; Start fills every one of them by
    /// object name with GameObject.Find.
    /// </summary>
    [NonSerialized]
	public GameObject buttons,menuWindows,leaderboardMenu,settings,credits,loginMenu,multiplayerMenu,friendsWindow,findFriendsWindow;
	/// <summary>
	/// Prefabs set in the Inspector. MakeFriendsList copies friendHolder once per friend row.
	/// networkManager is only copied when the scene has no NetworkManager object yet.
	/// </summary>
	public GameObject friendHolder,networkManager;

    //scripts
    NetworkScript network;
	AccountDetails accountDetails;

	//variables
	string targetName = string.Empty,targetID = string.Empty,challengeID = string.Empty,currentSearch = string.Empty;

	//local
	GameObject teamInspector,teamMenu,creditsButton,findingMatchWindow,cancelSearchButton;
	GameObject matchFoundWindow,difficultyWindow,playGameWindow;
    GameObject startGameText, matchFoundText, helpWindow, failWindow;
	GameObject listOfFriends,challengeFriendButton,removeFriendButton,sendFriendRequest;
	GameObject friendsListContent,addFriendInputField,checkMark,checkBox;
	GameObject storeButton,storeWindow,storeTeamPanel,storeDiamondsPanel,storeMenuBtns,storeBuyDiamondsBtn, storeProphetPreview;
    GameObject offlineHighscores;
	/// <summary>
	/// storeReturnTo records which store panel ActivateStoreDiamondsWindow hid, so that Return can
	/// show the same panel again when the diamonds panel closes.
	/// </summary>
	GameObject window,storeReturnTo;
	ChallengeIssuedMessage challengeMessage;

	/// <summary>
	/// Start never looks this window up by name; it only hides it, so the reference has to be set
	/// in the Inspector.
	/// </summary>
	public GameObject challengedWindow;
	GameObject challengeDifficultyPanel,findChallengerWindow;
	Text opponentNameText;
    Text offlineBestNormal, offlineBestHard, offlineBestImpossible, currenyText, failText, accountName, myRank, myName, myScore;
	ScrollRect leaderboard,friendsList;
	Button hardButton,impossibleButton,normalButton,sFXOn,sFXOff,musicOn,musicOff;

	//accountcreation
	string displayName;
	string password;
	string userName;
	public GameObject createAccount;
	/// <summary>
	/// Mirrors the RememberAccount PlayerPrefs flag. TryToLogin reads it to decide whether to store
	/// the typed user name or clear the stored one.
	/// </summary>
	public bool rememberAccountName;

	//async operation
	AsyncOperation async;

	/// <summary>
	/// Setup runs in a fixed order: create the shared objects if they are missing, subscribe to
	/// server messages, find every window, apply the saved audio settings, hide everything, and
	/// then show either the main buttons or the login menu.
	/// </summary>
	void Start () {
		Time.timeScale = 1f; //Make sure time is running at normal speed
		print (Application.version);
		//stop instantiating new network manager gameobjects
		if (GameObject.Find ("NetworkManager") == null) {
			// The object is only created when none exists, so a later Start finds the existing one
			// instead of adding a second copy.
			GameObject copy = Instantiate (networkManager);
			// Instantiate adds a "(Clone)" suffix to the copy's name. Renaming it to the prefab
			// name lets GameObject.Find("NetworkManager") locate it, both just below and in any
			// later Start.
			copy.name = networkManager.name;
		}
		if (GameObject.Find ("AccountDetails") == null) {
			// Same find-or-create pattern as NetworkManager, with the name reset so lookups by
			// name succeed.
			GameObject copy = Instantiate (AccountDetailsPrefab);
			copy.name = AccountDetailsPrefab.name;
		}
		//for recieving challenges
		ChallengeIssuedMessage.Listener += PlayerChallenged;

		//for recieving friend requests
		ScriptMessage.Listener += FriendRequest;

		//initialize scripts
		network = GameObject.Find ("NetworkManager").GetComponent<NetworkScript> ();
		accountDetails = GameObject.Find ("AccountDetails").GetComponent<AccountDetails> ();
		
		//initialize gameobjects
		teamMenu = transform.Find ("TeamMenu").gameObject;
		// transform.Find searches this object's own children by name and, unlike GameObject.Find,
		// also reaches children that are inactive.
		teamInspector = transform.Find ("TeamInspector").gameObject;
		// GameObject.Find only returns active objects, so every lookup here must run before the
		// SetActive(false) block below. If the lookups were moved after that block, these fields
		// would end up null.
		buttons = GameObject.Find ("Buttons");
		returnButton = GameObject.Find ("ReturnButton");
		settings = GameObject.Find ("SettingsMenu");
		leaderboardMenu = GameObject.Find ("LeaderboardMenu");
		credits = GameObject.Find ("CreditsMenu");
		creditsButton = GameObject.Find ("CreditsButton");
		loginMenu = GameObject.Find ("LoginMenu");
		createAccount = GameObject.Find ("CreateAccount");
		multiplayerMenu = GameObject.Find ("MultiplayerMenu");
		findingMatchWindow = GameObject.Find ("FindingMatch");
		cancelSearchButton = GameObject.Find ("CancelSearchButton");
		matchFoundWindow = GameObject.Find ("MatchFound");
		difficultyWindow = GameObject.Find ("DifficultyWindow");
		playGameWindow = GameObject.Find ("PlayGameMenu");
		opponentNameText = GameObject.Find ("OpponentText").GetComponent<Text>();
		startGameText = GameObject.Find ("StartingGameNoticeText");
		matchFoundText = GameObject.Find ("MatchFoundText");
		storeWindow = GameObject.Find ("StoreMenu");
		failWindow = GameObject.Find ("FailWindow");
		helpWindow = GameObject.Find ("HelpMenu");
		storeButton = GameObject.Find ("StoreButton");
		currenyText = GameObject.Find ("CurrencyAmount").GetComponent<Text> ();
		failText = GameObject.Find ("FailText").GetComponent<Text> ();
		accountName = GameObject.Find ("AccountName").GetComponent<Text> ();
		friendsWindow = GameObject.Find ("FriendsWindow");
		findFriendsWindow = GameObject.Find ("FindFriendsWindow");
		listOfFriends = GameObject.Find ("ListOfFriends");
		challengeFriendButton = GameObject.Find ("ChallengeButton");
		sendFriendRequest = GameObject.Find ("AddFriendButton");
		removeFriendButton = GameObject.Find ("RemoveFriendButton");
		leaderboard = GameObject.Find ("LeaderboardPanel").GetComponent<ScrollRect> ();
		friendsList = GameObject.Find ("FriendsScrollPanel").GetComponent<ScrollRect> ();
		normalButton = GameObject.Find ("NormalButton").GetComponent<Button> ();
		hardButton = GameObject.Find ("HardButton").GetComponent<Button> ();
		impossibleButton = GameObject.Find ("ImpossibleButton").GetComponent<Button> ();
		// Walks a fixed path of child names under this object. Renaming or moving any object on
		// the path makes Find return null, and then this line throws.
		friendsListContent = transform.Find ("MenuWindows").Find ("FriendsWindow").Find ("FriendsList").Find ("FriendsScrollPanel").Find ("FriendsPanel").gameObject;
		addFriendInputField = GameObject.Find ("InputFriendNameField");
		myRank = GameObject.Find ("MyRank").GetComponent<Text> ();
		myName = GameObject.Find ("MyName").GetComponent<Text> ();
		myScore = GameObject.Find ("MyScore").GetComponent<Text> ();
		checkMark = GameObject.Find ("Checkmark");
		checkBox = GameObject.Find ("CheckBox");
		challengeDifficultyPanel = GameObject.Find ("ChallengeDifficultyBackground");
		findChallengerWindow = GameObject.Find ("FindChallengerWindow");

		//store
		storeTeamPanel = storeWindow.transform.Find ("BuyTeamBtns").gameObject;
		// The store panels are children of the store window and are found through it by relative
		// name.
		storeDiamondsPanel = storeWindow.transform.Find ("DiamondsPanel").gameObject;
		storeMenuBtns = storeWindow.transform.Find ("StoreButtons").gameObject;
		storeBuyDiamondsBtn = storeWindow.transform.Find ("BuyCurrency").gameObject;
		storeProphetPreview = storeWindow.transform.Find ("ProphetPreview").gameObject;

		//offline
		offlineHighscores = transform.Find ("MenuWindows").transform.Find ("LocalHighscores").gameObject;
		// Each local best-score value is the third child (index 2) of its result row under
		// LocalHighscores.
		offlineBestNormal = offlineHighscores.transform.Find ("Results").Find ("BestNormalGame").GetChild (2).GetComponent<Text>();
		offlineBestHard = offlineHighscores.transform.Find ("Results").Find ("BestHardGame").GetChild (2).GetComponent<Text>();
		offlineBestImpossible = offlineHighscores.transform.Find ("Results").Find ("BestImpossibleGame").GetChild (2).GetComponent<Text>();

        //settings
        sFXOn = settings.transform.Find("SFX").transform.Find("SFXOn").GetComponent<Button>();
        sFXOff = settings.transform.Find("SFX").transform.Find("SFXOff").GetComponent<Button>();
        musicOn = settings.transform.Find("Music").transform.Find("MusicOn").GetComponent<Button>();
        musicOff = settings.transform.Find("Music").transform.Find("MusicOff").GetComponent<Button>();
        // These calls run after the four audio buttons are found, because the enable and disable
        // methods set the buttons' interactable state.
        GetPlayerprefsMusic();
		GetPlayerprefsSFX();

		//initialize friendslist and leaderboard position
		leaderboard.verticalNormalizedPosition = 1f;
		// A normalized vertical position of 1 is the top of a scroll view, so both lists open at
		// their first entry.
		friendsList.verticalNormalizedPosition = 1f;

		//update shop amounts
		UpdateCurrency();

		//deactivate buttons
		returnButton.SetActive (false);
		// Windows are hidden only after every lookup above has run, because GameObject.Find cannot
		// see inactive objects.
		leaderboardMenu.SetActive (false);
		settings.SetActive (false);
		credits.SetActive (false);
		createAccount.SetActive (false);
		buttons.SetActive (false);
		multiplayerMenu.SetActive (false);
		creditsButton.SetActive (false);
		cancelSearchButton.SetActive (false);
		findingMatchWindow.SetActive (false);
		matchFoundWindow.SetActive (false);
		startGameText.SetActive (false);
		difficultyWindow.SetActive (false);
		playGameWindow.SetActive (false);
		helpWindow.SetActive (false);
		storeWindow.SetActive (false);
		failWindow.SetActive (false);
		loginMenu.SetActive (false);
		findFriendsWindow.SetActive (false);
		friendsWindow.SetActive (false);
		// challengedWindow is the Inspector-set field; it is hidden here together with the windows
		// that were found.
		challengedWindow.SetActive (false);
		challengeDifficultyPanel.SetActive (false);
		findChallengerWindow.SetActive (false);

		// An authenticated session on entry means the player is already logged in. The name and id
		// saved on AccountDetails are copied back to the NetworkScript, the connection label loop
		// starts, and the main buttons appear without a new login.
		if (GS.Authenticated) {
			network.playerName = accountDetails.PlayerName;
			network.playerID = accountDetails.PlayerId;
			StartCoroutine (OnlineOrNot());
			UpdateMyLeaderboardRatings ();
			buttons.SetActive (true);
			creditsButton.SetActive (true);
		} else {
			// With no session open, the login menu is shown. If remembering is on, RememberAccount
			// fills in the last user name.
			loginMenu.SetActive (true);
			RememberAccount ();
		}
		GameSparks.Api.Messages.MatchNotFoundMessage.Listener += NoMatchFound;

        // The game scene starts preloading now, so a start method later only has to release it.
        StartCoroutine(LoadLevel());
		// Every visit to the menu begins in single player mode; no multiplayer flag is carried
		// over.
		network.multiplayer = false;
	}
	/// <summary>
	/// Removes the three static listeners added in Start. Without this, the static events would
	/// keep calling handlers on a destroyed menu.
	/// </summary>
	void OnDestroy(){
		ChallengeIssuedMessage.Listener -= PlayerChallenged;
		ScriptMessage.Listener -= FriendRequest;
		GameSparks.Api.Messages.MatchNotFoundMessage.Listener -= NoMatchFound;
	}
	/// <summary>
	/// Escape acts as the back button everywhere except on the login menu, where it is ignored.
	/// </summary>
	public void Update(){
		if (Input.GetKeyDown (KeyCode.Escape) && !loginMenu.activeSelf) {
			Return ();
		}
	}
	/// <summary>
	/// With allowSceneActivation false, Unity stops an async load at progress 0.9 and waits there.
	/// The loop polls every 0.02 seconds until that point and then ends, which leaves the scene
	/// loaded but not shown.
	/// </summary>
	IEnumerator LoadLevel(){
		

		async = SceneManager.LoadSceneAsync ("GameScene");
		async.allowSceneActivation = false;

		//wait until scene has loaded
		while (async.progress < 0.9f) { 
			yield return new WaitForSeconds (0.02f);
		}

		yield return null;
	}
	public void ChangeToTutorial(){
		async.allowSceneActivation = true; //scene loads wait behind the held game scene load, so let it go first
		SceneManager.LoadScene (3);//tutorial
	}
	/// <summary>
	/// multiplayer is cleared before the held GameScene load is released.
	/// </summary>
	public void changeToGamescene(){
		//Start singleplayer
		network.multiplayer = false;
		async.allowSceneActivation = true;
	}
	/// <summary>
	/// Releases the same held load as changeToGamescene but leaves network.multiplayer as it is.
	/// </summary>
	public void StartMultiPlayerGame(){
		async.allowSceneActivation = true;
	}
	/// <summary>
	/// Opens the account creation form only when the GameSparks service is reachable. Otherwise it
	/// shows the no-connection message.
	/// </summary>
	public void SetCreateAccountActive(){
		if (GS.Available) {
			createAccount.SetActive (true);
			buttons.SetActive (false);
			leaderboardMenu.SetActive (false);
			settings.SetActive (false);
			credits.SetActive (false);
			loginMenu.SetActive (false);
			returnButton.SetActive (true);
		} else {
			failWindow.SetActive (true);
			failText.text = "No internet connection found";
		}
	}
	/// <summary>
	/// Reads the typed name and password and stores or clears the remembered name. It then
	/// authenticates. A successful authentication is followed by a server version check, and only a
	/// passing check switches the menu to online mode and starts the follow-up requests.
	/// </summary>
	public void TryToLogin(){
		userName = GameObject.Find ("UsernameInputText").GetComponent<Text>().text;
		password = GameObject.Find ("PasswordInput").GetComponent<InputField>().text;

		bool acceptedLogin = false;
		string userId = string.Empty;

		//actiavte remember account
		if (rememberAccountName) {
			// The name is stored before the request is sent, so it is kept even if the login
			// fails.
			PlayerPrefs.SetString ("AccountName",userName);
		} else {
			PlayerPrefs.SetString ("AccountName",string.Empty);
		}

		// Without a reachable service, no request is sent and only the failure window is shown.
		if (GS.Available) {

			new AuthenticationRequest ().SetPassword (password).SetUserName (userName).Send ((response) => {
				string authToken = response.AuthToken;
				string displayName = response.DisplayName;
				bool? newPlayer = response.NewPlayer;
				GSData scriptData = response.ScriptData;
				AuthenticationResponse._Player switchSummary = response.SwitchSummary;
				
				// The user id is copied to the NetworkScript before any error check, so it is set
				// on every reply.
				userId = response.UserId;
				network.playerID = userId;
				//failed check
				if (response.HasErrors && response.Errors.GetString ("DETAILS") == "LOCKED") {
					// The server's DETAILS value picks the message: LOCKED here and UNRECOGNISED
					// in the next branch. Any other reply goes on to the version check.
					failWindow.SetActive (true);
					failText.text = "Too many login attempts, try again in a few moments";
				} else if (response.HasErrors && response.Errors.GetString ("DETAILS") == "UNRECOGNISED") {
					failWindow.SetActive (true);
					failText.text = "Incorrect password or username";
				} else {
					//check version
					string gameVersion = Application.version; //get current applicaiton version
					string[] versionParts = (gameVersion + ".0.0").Split ('.'); //major, minor and patch, a missing part is 0
					gameVersion = string.Concat (versionParts.Take (3).Select (part => part.PadLeft (3, '0'))); //3 digits each, so that every version has its own number
					new LogEventRequest ()
						.SetEventKey ("checkVersion")
						.SetEventAttribute ("versionId", int.Parse(gameVersion))
						.Send ((r) => {
						// If the checkVersion event itself fails, the failure is reported and the
						// player stays on the login menu.
						if (r.HasErrors) {
							print (r.Errors.JSON.ToString());
							MessageWindow("Problem verifying game version");
						} else if (r.JSONString.Contains ("true")) { //if number is higher then client
							acceptedLogin = true;
							// Online mode is switched on only here, after both the authentication
							// and the version check have passed.
							Offline = false;
							createAccount.SetActive (false);
							buttons.SetActive (true);
							leaderboardMenu.SetActive (false);
							settings.SetActive (false);
							credits.SetActive (false);
							loginMenu.SetActive (false);
							returnButton.SetActive (false);
							creditsButton.SetActive (true);
							//save players name
							network.playerName = displayName;

							//save account informatoin localy
							accountDetails.PlayerName = displayName;
							// Saved on AccountDetails so that a later Start with an open session
							// can restore the name and id without logging in again.
							accountDetails.PlayerId = userId;

							accountName.text = "Logged in as " + network.playerName;//display your name

							// Each follow-up sends its own request and handles its own reply, so
							// they can complete in any order.
							GivePlayerBufferedDiamonds();
							//save local highscores to the player id
							network.SaveSingleplayerScore ();

							StartCoroutine (OnlineOrNot()); //Detect when the connection get lost

							//save team
							UpdatePlayerprefsTeam();

							//update multiplayer score
							UpdateMyLeaderboardRatings();
						} else {
							//there is a newer version, you cannot login
							MessageWindow("There is a newer version, please update your game in order to login");
						}
					});
 
				}
			
			});
		} else {
			//no internet about
			failWindow.SetActive (true);
			failText.text = "No internet connection found";
		}
	}
	/// <summary>
	/// Sends the amount held under the diamondsBuffer PlayerPrefs key (0 when the key is missing)
	/// to the diamondHandler event. The buffer is zeroed only on success, so a failed send keeps
	/// the amount for the next login.
	/// </summary>
	public void GivePlayerBufferedDiamonds(){
		int diamondBuffer = PlayerPrefs.GetInt("diamondsBuffer");
		new LogEventRequest ()
			.SetEventKey ("diamondHandler")
			.SetEventAttribute ("amount", diamondBuffer)
			.Send ((response) => {
			if(!response.HasErrors) {
				PlayerPrefs.SetInt("diamondsBuffer",0);
				} else {
				Debug.Log("Could not give Buffered diamonds");
			}
		});
	}
    /// <summary>
    /// Enters the main menu without a server session. Offline is set, the account label says so,
    /// and the multiplayer button is disabled with a disclaimer; LogOut's offline branch undoes the
    /// button change.
    /// </summary>
    public void StartOffline()
    {
        Offline = true;
        createAccount.SetActive(false);
        buttons.SetActive(true);
        leaderboardMenu.SetActive(false);
        settings.SetActive(false);
        credits.SetActive(false);
        loginMenu.SetActive(false);
        returnButton.SetActive(false);
        creditsButton.SetActive(true);
		accountName.text = "Offline Mode";
				
		Button multiplayerButton;
		multiplayerButton = playGameWindow.transform.Find ("MultiplayerButton").GetComponent<Button> ();
		multiplayerButton.interactable = false;
		playGameWindow.transform.Find ("MultiplayerButton").transform.Find ("Disclaimer").gameObject.SetActive (true);
		playGameWindow.transform.Find ("MultiplayerButton").transform.Find ("Disclaimer").GetComponent<Text> ().text = "Not available offline";
    }
	/// <summary>
	/// Copies ownership of the four teams from the account's virtual goods into PlayerPrefs flags,
	/// which UpdateOwnedTeamsStore reads. A count of exactly 1 stores 1, any other count stores 0,
	/// and an error reply changes nothing.
	/// </summary>
	void UpdatePlayerprefsTeam(){
		//called on login to set the players team beased on what is bought
		new AccountDetailsRequest ().Send((response) => {
			if(!response.HasErrors) {
				if(response.VirtualGoods.GetInt("orc")==1){
					PlayerPrefs.SetInt("OrcOwned",1);
				} else {
					PlayerPrefs.SetInt("OrcOwned",0);
				}
				if(response.VirtualGoods.GetInt("nature")==1){
					PlayerPrefs.SetInt("NatureOwned",1);
				} else {
					PlayerPrefs.SetInt("NatureOwned",0);
				}
				if(response.VirtualGoods.GetInt("undead")==1){
					PlayerPrefs.SetInt("UndeadOwned",1);
				} else {
					PlayerPrefs.SetInt("UndeadOwned",0);
				}
				if(response.VirtualGoods.GetInt("prophet")==1){
					PlayerPrefs.SetInt("ProphetOwned",1);
				} else {
					PlayerPrefs.SetInt("ProphetOwned",0);
				}
			}
			else {
				Debug.Log("error");
			}
		});
	}
	/// <summary>
	/// Registers using the typed user name as both user name and display name. Empty fields are
	/// checked user name first, then password. A successful registration returns to the login menu;
	/// the player still has to log in.
	/// </summary>
	public void RegisterAccount(){
		//register a account to gamesparks
		userName = GameObject.Find ("UsernameInputText").GetComponent<Text>().text;
		password = GameObject.Find ("PasswordInput").GetComponent<InputField>().text;

		//need to make them work really
		displayName = userName;

		if (GS.Available) {
			if (userName != string.Empty && password != string.Empty && displayName != string.Empty) {
				//this is really the only one you need
				//set password for account
				new RegistrationRequest ()
					.SetDisplayName (displayName)
					.SetPassword (password)
					.SetUserName (userName)
					.Send ((response) => {
					string authToken = response.AuthToken;
					string dispplayName = response.DisplayName;
					bool? newPlayer = response.NewPlayer;
					GSData scriptData = response.ScriptData;
					RegistrationResponse._Player switchSummary = response.SwitchSummary;
					string userId = response.UserId;
                    // Every registration error is reported as a user name already in use.
                    if (response.HasErrors)
                    {
                        failWindow.SetActive(true);
                        failText.text = "Username is alredy in use";
                    }
                    else
                    {
                        //thats all so switch back to login
                        createAccount.SetActive(false);
                        buttons.SetActive(false);
                        leaderboardMenu.SetActive(false);
                        settings.SetActive(false);
                        credits.SetActive(false);
                        loginMenu.SetActive(true);
                        returnButton.SetActive(false);
                    }
				});
			} else if(userName == string.Empty) {
				failWindow.SetActive (true);
				failText.text = "Input username";
			} else if (password == string.Empty) {
				failWindow.SetActive (true);
				failText.text = "Input password";
			}
		} else {
			failWindow.SetActive (true);
			failText.text = "No internet connection found";
		}
	}
    /// <summary>
    /// A missing Music key reads as 0, so music starts disabled until the player turns it on.
    /// </summary>
    public void GetPlayerprefsMusic()
    {
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            DisableMusic();
        }
        else
        {
            EnableMusic();
        }
    }
    /// <summary>
    /// Same rule as music: SFX is off until its key holds a nonzero value.
    /// </summary>
    public void GetPlayerprefsSFX()
    {
        if (PlayerPrefs.GetInt("SFX") == 0)
        {
            DisableSFX();
        }
        else
        {
            EnableSFX();
        }
    }
    /// <summary>
    /// FindGameObjectsWithTag only returns active objects, so only SFX sources that are active at
    /// call time are switched off. Every tagged object must carry an AudioSource, or GetComponent
    /// returns null and the loop throws. The on and off buttons are flipped so only the opposite
    /// choice can be clicked, and 0 is saved.
    /// </summary>
    public void DisableSFX()
    {
        GameObject[] sfxObjects;//temp list to carry all gameobjects with tag
        sfxObjects = GameObject.FindGameObjectsWithTag("SFX");
        //go thru all gameobjects in the scene and get all sfx
        foreach (GameObject sfxObject in sfxObjects)
        {
            //get the source and disable it
            sfxObject.GetComponent<AudioSource>().enabled = false;
        }
        sFXOff.interactable = false;
        sFXOn.interactable = true;
        PlayerPrefs.SetInt("SFX", 0);
    }
    /// <summary>
    /// Mirror of DisableSFX: enables the active tagged sources, makes only the off button
    /// clickable, and saves 1.
    /// </summary>
    public void EnableSFX()
    {
        GameObject[] sfxObjects;
        sfxObjects = GameObject.FindGameObjectsWithTag("SFX");
        foreach (GameObject sfxObject in sfxObjects)
        {
            sfxObject.GetComponent<AudioSource>().enabled = true;
        }
        sFXOff.interactable = true;
        sFXOn.interactable = false;
        PlayerPrefs.SetInt("SFX",1);
    }
    /// <summary>
    /// Same as DisableSFX, but for objects tagged Music and the Music key.
    /// </summary>
    public void DisableMusic()
    {
        GameObject[] musicObjects;
        musicObjects = GameObject.FindGameObjectsWithTag("Music");
        foreach (GameObject musicObject in musicObjects)
        {
            musicObject.GetComponent<AudioSource>().enabled = false;
        }
        musicOff.interactable = false;
        musicOn.interactable = true;
        PlayerPrefs.SetInt("Music", 0);
    }
    /// <summary>
    /// Mirror of DisableMusic: enables the sources and saves 1.
    /// </summary>
    public void EnableMusic()
    {
        GameObject[] musicObjects;
        musicObjects = GameObject.FindGameObjectsWithTag("Music");
        foreach (GameObject musicObject in musicObjects)
        {
            musicObject.GetComponent<AudioSource>().enabled = true;
        }
        musicOff.interactable = true;
        musicOn.interactable = false;
        PlayerPrefs.SetInt("Music", 1);
    }
    /// <summary>
    /// Swaps the team list for the unit inspector. Return's two teamInspector branches decide where
    /// back leads from here.
    /// </summary>
    public void ActivateTeamInspector(){
		teamMenu.SetActive (false);
		teamInspector.SetActive (true);
		returnButton.SetActive (true);
	}
	public void ActivateTeamMenu(){
		teamMenu.SetActive (true);
		helpWindow.SetActive (false);
		returnButton.SetActive (true);
	}
	/// <summary>
	/// Multiplayer needs a reachable service. Without one, the play window stays open and a message
	/// is shown.
	/// </summary>
	public void ActivateMultiplayerWindow(){
		if (GS.Available) {
			playGameWindow.SetActive (false);
			multiplayerMenu.SetActive (true);
			returnButton.SetActive (true);
		} else {
			failWindow.SetActive (true);
			failText.text = "No internet connection found";
		}
	}
	public void ActivateDifficultyWindow(){
		multiplayerMenu.SetActive (false);
		difficultyWindow.SetActive (true);
		returnButton.SetActive (true);
	}
	public void ActivateSettingsWindows(){
		settings.SetActive (true);
		buttons.SetActive (false);
		returnButton.SetActive (true);
	}
	public void ActivateHelpWindow(){
		buttons.SetActive (false);
		returnButton.SetActive (true);
		helpWindow.SetActive (true);
	}
	public void ActivateCreditsWindow(){
		helpWindow.SetActive (false);
		buttons.SetActive (false);
		settings.SetActive (false);
		storeWindow.SetActive (false);
		multiplayerMenu.SetActive (false);
		findingMatchWindow.SetActive (false);
		leaderboardMenu.SetActive (false);
		difficultyWindow.SetActive (false);
		challengeDifficultyPanel.SetActive (false);
		friendsWindow.SetActive (false);
		returnButton.SetActive (true);
		credits.SetActive (true);
	}
	public void ActivatePlayGameWindow(){
		buttons.SetActive (false);
		returnButton.SetActive (true);
		playGameWindow.SetActive (true);
	}
	/// <summary>
	/// Opening the friends window always reloads the list from the server.
	/// </summary>
	public void ActivateFriendsWindow(){
		multiplayerMenu.SetActive (false);
		findFriendsWindow.SetActive (false);
		friendsWindow.SetActive (true);
		GetFriendslist ();
	}
	/// <summary>
	/// The return button is hidden here; Return's findFriendsWindow branch shows it again.
	/// </summary>
	public void ActivateFindFriendsWindow(){
		friendsWindow.SetActive (false);
		returnButton.SetActive (false);
		findFriendsWindow.SetActive (true);
	}
	/// <summary>
	/// There are three outcomes. Online with a connection opens the store and refreshes the
	/// balance. Online without a connection reports that. Offline mode reports that the store is
	/// not available.
	/// </summary>
	public void ActivateStoreWindow(){
		if (GS.Available && !Offline) {
			//activate buttons
			buttons.SetActive (false);
			returnButton.SetActive (true);
			storeWindow.SetActive (true);
			storeMenuBtns.SetActive (true);
			UpdateCurrency ();
		} else if (!Offline) {
			failWindow.SetActive (true);
			failText.text = "No internet connection found";
		} else {
			failWindow.SetActive(true);
			failText.text = "Not available offline";
		}
	}
	/// <summary>
	/// Replaces the store's top buttons with the team panel; Return brings the buttons back.
	/// </summary>
	public void ActivateStoreTeamWindow(){
		//set button canselectable
		storeMenuBtns.SetActive (false);
		storeTeamPanel.SetActive (true);
	}
	/// <summary>
	/// Sets the four team entries from the PlayerPrefs ownership flags and the given balance. An
	/// owned team shows Owned, a disabled button and its unlocked image. An unowned team shows BUY
	/// and a lock, and its button is enabled only when diamonds reach that team's threshold.
	/// </summary>
	public void UpdateOwnedTeamsStore(int diamonds){
		//update text for each team
		Transform orcTransform = storeTeamPanel.transform.Find ("Orcs");
		Transform orcButton = orcTransform.transform.Find ("BuyBtn");
		
		Transform natureTransform = storeTeamPanel.transform.Find ("Nature");
		Transform natureButton = natureTransform.transform.Find ("BuyBtn");
		
		Transform undeadTransform = storeTeamPanel.transform.Find ("Undead");
		Transform undeadButton = undeadTransform.transform.Find ("BuyBtn");
		
		Transform prophetTransform = storeTeamPanel.transform.Find ("Prophet");
		Transform prophetButton = prophetTransform.transform.Find ("BuyBtn");
		
		//different buttons for different teams
		if (PlayerPrefs.GetInt ("OrcOwned") == 1) {
			orcButton.GetComponent<Button> ().interactable = false;
			orcButton.GetChild(0).GetComponent<Text>().text = "Owned";

			//activate unlocked
			orcTransform.Find("Lock").gameObject.SetActive(false);
			orcTransform.Find("Unlocked").gameObject.SetActive(true);
		} else {
			// Thresholds are 1000 orc, 2000 nature, 3000 undead and 5000 prophet. For example,
			// 2500 diamonds enables orc and nature and leaves undead and prophet disabled.
			if(diamonds < 1000){
				orcButton.GetComponent<Button> ().interactable = false;
			} else {
				orcButton.GetComponent<Button> ().interactable = true;
			}
			orcButton.GetChild(0).GetComponent<Text>().text = "BUY";

			//activate unlocked
			orcTransform.Find("Lock").gameObject.SetActive(true);
			orcTransform.Find("Unlocked").gameObject.SetActive(false);
		}
		if (PlayerPrefs.GetInt ("NatureOwned") == 1) {
			natureButton.GetComponent<Button> ().interactable = false;
			natureButton.GetChild(0).GetComponent<Text>().text = "Owned";

			//activate unlocked
			natureTransform.Find("Lock").gameObject.SetActive(false);
			natureTransform.Find("Unlocked").gameObject.SetActive(true);
		} else {
			if(diamonds < 2000){
				natureButton.GetComponent<Button> ().interactable = false;
			} else {
				natureButton.GetComponent<Button> ().interactable = true;
			}
			natureButton.GetChild(0).GetComponent<Text>().text = "BUY";

			//activate unlocked
			natureTransform.Find("Lock").gameObject.SetActive(true);
			natureTransform.Find("Unlocked").gameObject.SetActive(false);
		}
		if (PlayerPrefs.GetInt ("UndeadOwned") == 1) {
			undeadButton.GetComponent<Button> ().interactable = false;
			undeadButton.GetChild(0).GetComponent<Text>().text = "Owned";

			//activate unlocked
			undeadTransform.Find("Lock").gameObject.SetActive(false);
			undeadTransform.Find("Unlocked").gameObject.SetActive(true);
		} else {
			if(diamonds < 3000){
				undeadButton.GetComponent<Button> ().interactable = false;
			} else {
				undeadButton.GetComponent<Button> ().interactable = true;
			}
			undeadButton.GetChild(0).GetComponent<Text>().text = "BUY";

			//activate unlocked
			undeadTransform.Find("Lock").gameObject.SetActive(true);
			undeadTransform.Find("Unlocked").gameObject.SetActive(false);
		}
		if (PlayerPrefs.GetInt ("ProphetOwned") == 1) {
			prophetButton.GetComponent<Button> ().interactable = false;
			prophetButton.GetChild(0).GetComponent<Text>().text = "Owned";

			//activate unlocked
			prophetTransform.Find("Lock").gameObject.SetActive(false);
			prophetTransform.Find("Unlocked").gameObject.SetActive(true);
		} else {
			if(diamonds < 5000){
				prophetButton.GetComponent<Button> ().interactable = false;
			} else {
				prophetButton.GetComponent<Button> ().interactable = true;
			}
			prophetButton.GetChild(0).GetComponent<Text>().text = "BUY";

			//activate unlocked
			prophetTransform.Find("Lock").gameObject.SetActive(true);
			prophetTransform.Find("Unlocked").gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Records whether the team panel or the store menu was showing before it is replaced by the
	/// diamonds panel, so that Return can restore it along with the buy button.
	/// </summary>
	public void ActivateStoreDiamondsWindow(){
		//disable button for buying diamonds
		if (storeTeamPanel.activeSelf) {
			storeReturnTo = storeTeamPanel;
			storeTeamPanel.SetActive (false);
		} else {
			storeReturnTo = storeMenuBtns;
			storeMenuBtns.SetActive (false);
		}
        
		storeBuyDiamondsBtn.SetActive (false);
		storeDiamondsPanel.SetActive (true);
	}
	/// <summary>
	/// The shared way to report anything to the player: the fail window with the given text.
	/// </summary>
	public void MessageWindow(string message){
		failWindow.SetActive (true);
		failText.text = message;
	}
	/// <summary>
	/// Online with a session, local scores are uploaded first and then the normal board loads.
	/// Online without a session, a connection error is shown. Offline, the locally stored best
	/// scores are shown instead.
	/// </summary>
	public void ActivateLeaderboardWindow(){
		returnButton.SetActive (true);
		buttons.SetActive (false);
		if (GS.Authenticated && !Offline) {
			//save local highscores to the player id before looading leaderboard
			network.SaveSingleplayerScore ();
			leaderboardMenu.SetActive (true);
			GetNormalLeaderboard ();
		} else if(!Offline){
			MessageWindow("No internet connection found");
            }
		else
        {
			offlineHighscores.SetActive(true);
			//display local highscores
			GetOfflineLeaderboard();
        }
	}
	/// <summary>
	/// Reads the diamonds currency from the account details, shows it, and passes it on so the
	/// store's buy buttons match the balance.
	/// </summary>
	private void UpdateCurrency(){
		//called to update your diamond count
		new AccountDetailsRequest().Send((response) => {
			int amount = (int)response.Currencies.GetInt("diamonds");
            this.currenyText.text = amount.ToString();
			UpdateOwnedTeamsStore(amount);
		});
	}
	/// <summary>
	/// When remembering is on, the box is ticked and the user name field is filled from
	/// PlayerPrefs. LogOut also calls this so the login form is refilled.
	/// </summary>
	private void RememberAccount(){
		//called to set the username displayed and if it should be remembered
		if (PlayerPrefs.GetInt ("RememberAccount") == 1) {
			loginMenu.SetActive (true);
			checkMark.SetActive (true);
			rememberAccountName = true;
			GameObject.Find ("UsernameInput").GetComponent<InputField> ().text = PlayerPrefs.GetString ("AccountName");
		} else {
			checkMark.SetActive (false);
		}
	}
	/// <summary>
	/// Flips the remember flag and saves it immediately. The name itself is only written or cleared
	/// by TryToLogin.
	/// </summary>
	public void ToggleRememberUsername(){
		//remember me?
		if (!rememberAccountName) {
			rememberAccountName = true;
			PlayerPrefs.SetInt ("RememberAccount", 1);
			checkMark.SetActive (true);
		} else {
			rememberAccountName = false;
			PlayerPrefs.SetInt ("RememberAccount", 0);

			checkMark.SetActive (false);
		}
	}
	/// <summary>
	/// Back navigation. The branches are checked in order and only the first match runs, so more
	/// specific states, such as the inspector open over the store, must stay above the general
	/// ones. The last branch returns to the main buttons from any other window that hid them.
	/// </summary>
	public void Return(){
		//called when back button is pressed
		if (createAccount.activeSelf) {
			createAccount.SetActive (false);
			buttons.SetActive (false);
			leaderboardMenu.SetActive (false);
			settings.SetActive (false);
			returnButton.SetActive (false);
			credits.SetActive (false);
			loginMenu.SetActive (true);
		} else if (multiplayerMenu.activeSelf) {
			multiplayerMenu.SetActive (false);
			findChallengerWindow.SetActive (false);
			challengeDifficultyPanel.SetActive (false);
			playGameWindow.SetActive (true);
		} else if (difficultyWindow.activeSelf) {
			difficultyWindow.SetActive (false);
			multiplayerMenu.SetActive (true);
		} else if (playGameWindow.activeSelf) {
			playGameWindow.SetActive (false);
			returnButton.SetActive (false);
			buttons.SetActive (true);
		} else if (teamInspector.activeSelf && storeWindow.activeSelf) {
			teamInspector.SetActive (false);
			//reset units to not buy so star is hidden
			teamInspector.transform.Find ("ScrollPanel").transform.Find ("UnitHolder").GetComponent<UnitFillerScript> ().ActivateAll ();
		} else if (storeWindow.activeSelf && storeMenuBtns.activeSelf) {
			// Only the top store menu closes the whole store; deeper store panels are handled by
			// later branches.
			storeWindow.SetActive (false);
			returnButton.SetActive (false);
			buttons.SetActive (true);
		} else if (teamInspector.activeSelf) {
			teamInspector.SetActive (false);
			teamMenu.SetActive (true);
			teamInspector.transform.Find ("ScrollPanel").transform.Find ("UnitHolder").GetComponent<UnitFillerScript> ().ActivateAll ();
		} else if (teamMenu.activeSelf) {
			teamMenu.SetActive (false);
			helpWindow.SetActive (true);
		} else if (friendsWindow.activeSelf) {
			friendsWindow.SetActive (false);
			multiplayerMenu.SetActive (true);
		} else if (findFriendsWindow.activeSelf) {
			friendsWindow.SetActive (true);
			findFriendsWindow.SetActive (false);
			returnButton.SetActive (true);
		} else if (storeDiamondsPanel.activeSelf) {
			// storeReturnTo holds whichever panel ActivateStoreDiamondsWindow hid.
			storeDiamondsPanel.SetActive (false);
			storeReturnTo.SetActive (true);
			storeBuyDiamondsBtn.SetActive (true);
		} else if (storeTeamPanel.activeSelf && !storeProphetPreview.activeSelf) {
			storeTeamPanel.SetActive (false);
			storeMenuBtns.SetActive (true);
		} else if (storeProphetPreview.activeSelf) {
			storeProphetPreview.SetActive (false);
		} else if (challengeDifficultyPanel.activeSelf) {
			challengeDifficultyPanel.SetActive (false);
			multiplayerMenu.SetActive(true);
		} else if (!buttons.activeSelf) {
			helpWindow.SetActive (false);
			createAccount.SetActive (false);
			buttons.SetActive (true);
			leaderboardMenu.SetActive (false);
			settings.SetActive (false);
			returnButton.SetActive (false);
			credits.SetActive (false);
			creditsButton.SetActive (true);
			storeButton.SetActive (true);
			loginMenu.SetActive (false);
			multiplayerMenu.SetActive (false);
			offlineHighscores.SetActive (false);
			challengeDifficultyPanel.SetActive (false);
		}	
	}
	/// <summary>
	/// Looks up the typed name with the findPlayers event after a case-insensitive check against
	/// the player's own name. It then cuts the player id out of the raw reply text and moves on to
	/// choosing the challenge difficulty.
	/// </summary>
	public void ChallengeByName(){
		//called when looking for a player
		string playerName = GameObject.Find ("InputChallengerNameField").GetComponent<Text>().text; //get text input for challenge
		targetName = playerName;
		// targetName keeps the name as typed for messages, while the lowercased name is what gets
		// sent.
		playerName = playerName.ToLower ();

		if (playerName.ToLower () != network.playerName.ToLower ()) {
			new LogEventRequest ()
				.SetEventKey ("findPlayers")
				.SetEventAttribute ("userName", playerName)
				.Send ((response) => {
					string playerID = string.Empty;
					if (response.HasErrors) {
						MessageWindow("There is no player by that name");
						print (response.Errors.JSON.ToString());
					} else {
						//if contains no data with brackets its invalid
						if(response.JSONString.Length < 110){
							// A reply shorter than 110 characters is treated as an empty result.
							MessageWindow("There is no player by that name");
						} else {
							string jsonString = response.JSONString;
							string[] substrings = null;
							// The id is read by its position among the comma-separated pieces
							// rather than by key, so any change in the reply's field order or in
							// the surrounding characters changes what is extracted.
							substrings = jsonString.Split(',');

							playerID = substrings[4]; //gets the id part of json
							playerID = playerID.Substring(5); //remove 'userID'
							playerID = playerID.Remove(playerID.Length-4); //remove tail
							playerID = playerID.Replace("\"",string.Empty);

							// Kept for ChallengeFriend, which sends the challenge once a
							// difficulty is chosen.
							targetID = playerID;

							//activate next
							findChallengerWindow.SetActive(false);
							challengeDifficultyPanel.SetActive(true);
						}

					}
				});
		} else {
			MessageWindow("You can't challenge yourself");
		}
	}
	/// <summary>
	/// Online, the GameSparks session is reset, the login form is refilled and Offline is set.
	/// Offline, the multiplayer button disabled by StartOffline is restored. Both paths end on the
	/// login menu.
	/// </summary>
	public void LogOut(){
        if (!Offline)
        {
            GS.Reset();
            RememberAccount();
            StopCoroutine(OnlineOrNot());
            Offline = true;
        }
        else
        {
            Button multiplayerButton;
            multiplayerButton = playGameWindow.transform.Find("MultiplayerButton").GetComponent<Button>();
            multiplayerButton.interactable = true;
            playGameWindow.transform.Find("MultiplayerButton").transform.Find("Disclaimer").gameObject.SetActive(false);
        }
        buttons.SetActive (false);
		creditsButton.SetActive (false);
		network.multiplayer = false;
		loginMenu.SetActive (true);

		// Stops every coroutine running on this component, including the OnlineOrNot label loop.
		StopAllCoroutines();
	}
	/// <summary>
	/// Each Find*Match method sets the difficulty multiplier and skill for its queue: normal 1 and
	/// 1, hard 1.2 and 2, impossible 1.5 and 3. It records the queue in currentSearch for
	/// CancelSearch and shows the searching window. The request reply is only logged; the result
	/// arrives later through MatchFound or NoMatchFound.
	/// </summary>
	public void FindNormalMatch(){
		difficultyWindow.SetActive (false);
		returnButton.SetActive (false);
		creditsButton.SetActive (false);
		cancelSearchButton.SetActive (true);
		findingMatchWindow.SetActive (true);
		currentSearch = "normal";
		network.Difficulty = 1f;
		new MatchmakingRequest ()
			.SetMatchShortCode ("normalmatch")
			.SetSkill (1)
			.Send ((response) => {
				GSData scriptData = response.ScriptData;
				if (response.HasErrors) {
					print (response.Errors.JSON.ToString());
				}
					
			});
	
	}
	/// <summary>
	/// Hard queue: multiplier 1.2, skill 2.
	/// </summary>
	public void FindHardMatch(){
		difficultyWindow.SetActive (false);
		returnButton.SetActive (false);
		creditsButton.SetActive (false);
		cancelSearchButton.SetActive (true);
		findingMatchWindow.SetActive (true);
		currentSearch = "hard";
		network.Difficulty = 1.2f;
		new MatchmakingRequest ()
			.SetMatchShortCode ("hardmatch")
			.SetSkill (2)
			.Send ((response) => {
				GSData scriptData = response.ScriptData;
				if (response.HasErrors) {
					print (response.Errors.JSON.ToString());
				}
			});
	}
	/// <summary>
	/// Impossible queue: multiplier 1.5, skill 3.
	/// </summary>
	public void FindImpossibleMatch(){
		difficultyWindow.SetActive (false);
		returnButton.SetActive (false);
		creditsButton.SetActive (false);
		cancelSearchButton.SetActive (true);
		findingMatchWindow.SetActive (true);
		currentSearch = "impossible";
		network.Difficulty = 1.5f;
		new MatchmakingRequest ()
			.SetMatchShortCode ("impossiblematch")
			.SetSkill (3)
			.Send ((response) => {
				GSData scriptData = response.ScriptData;
				if (response.HasErrors) {
					print (response.Errors.JSON.ToString());
				}
			});
	}
	/// <summary>
	/// Called through the MatchNotFoundMessage listener. It puts the menu back on the multiplayer
	/// window and explains why.
	/// </summary>
	void NoMatchFound(MatchNotFoundMessage message){
		cancelSearchButton.SetActive (false);
		findingMatchWindow.SetActive (false);
		multiplayerMenu.SetActive (true);
		returnButton.SetActive (true);
		creditsButton.SetActive (true);
		failWindow.SetActive (true);
		failText.text = "No opponent found for this difficulty";
	}
	/// <summary>
	/// Public, so it can be called from outside this class with the opponent's name. It swaps the
	/// searching window for the match found window.
	/// </summary>
	public void MatchFound(string name){
		//player found an opponent
		findingMatchWindow.SetActive (false);
		cancelSearchButton.SetActive (false);
		matchFoundWindow.SetActive (true);
		opponentNameText.text = name; //set name of your opponent
	}
	/// <summary>
	/// Checks the connection once a second, shows Lost Connection the first time the service is
	/// unavailable, and then ends.
	/// </summary>
	IEnumerator Disconnected(){
		while (true) {
			if(!GS.Available){
				failWindow.SetActive(true);
				failText.text = "Lost Connection";
				break;
			}
			yield return new WaitForSeconds(1f);
		}
	}
	/// <summary>
	/// Restores the multiplayer window and cancels the queue named by currentSearch. Anything other
	/// than hard or normal, including an empty value, cancels the impossible queue.
	/// </summary>
	public void CancelSearch(){
		//return state of all babuttons
		cancelSearchButton.SetActive (false);
		findingMatchWindow.SetActive (false);
		returnButton.SetActive (true);
		multiplayerMenu.SetActive (true);
		creditsButton.SetActive (true);

		if (currentSearch == "hard") {
			new MatchmakingRequest ()
				.SetAction ("cancel")
				.SetMatchShortCode ("hardmatch")
				.Send ((response) => {
					GSData scriptData = response.ScriptData;
					if (response.HasErrors) {
						print (response.Errors.JSON.ToString());
					}
				});
				
		} else if (currentSearch == "normal") {
			new MatchmakingRequest ()
				.SetAction ("cancel")
				.SetMatchShortCode ("normalmatch")
				.Send ((response) => {
					GSData scriptData = response.ScriptData;
					if (response.HasErrors) {
						print (response.Errors.JSON.ToString());
					}
				});
		} else {
			new MatchmakingRequest ()
				.SetAction ("cancel")
				.SetMatchShortCode ("impossiblematch")
				.Send ((response) => {
					GSData scriptData = response.ScriptData;
					if (response.HasErrors) {
						print (response.Errors.JSON.ToString());
					}
				});
		}
		// Cleared so the finished search is not left recorded.
		currentSearch = string.Empty;
	}
	/// <summary>
	/// Sets the challenge difficulty and the matching queue name. The float comparisons match the
	/// literals 1 and 1.2 exactly, and any other value counts as impossible.
	/// </summary>
	public void ChallengeDifficulty(float difficulty){
		network.Difficulty = difficulty;
		if (difficulty == 1f) {
			currentSearch = "normal";
		} else if (difficulty == 1.2f) {
			currentSearch = "hard";
		} else {
			currentSearch = "impossible";
		}
	}
	/// <summary>
	/// Needs targetID from ChallengeByName or a friend row. It sends a two-player challenge that
	/// expires 2 minutes and ends 3 hours from local time and does not start automatically. On
	/// success, the instance id is kept on the NetworkScript.
	/// </summary>
	public void ChallengeFriend(){

		//challenges a friend from your friends list
		if (targetID != string.Empty) {
			List<string> user = new List<string> ();
			user.Add (targetID);
			new CreateChallengeRequest ()
				.SetChallengeShortCode ("friendChallenge")
				.SetChallengeMessage(network.playerName + " has challenged you to a match!")
				.SetMaxPlayers (2)
				.SetMinPlayers (2)
				.SetUsersToChallenge (user)
				.SetExpiryTime (DateTime.Now.AddMinutes(2))
				.SetEndTime (DateTime.Now.AddHours(3))
				.SetAutoStartJoinedChallengeOnMaxPlayers (false)
				.SetChallengeMessage (network.Difficulty.ToString(System.Globalization.CultureInfo.InvariantCulture)) //saves challenge difficulty to the message ("1.2" on every device)
				.Send ((response) => {
					if (response.HasErrors) {
						print (response.Errors.JSON.ToString());
						MessageWindow("Unable to send " + targetName + " a challenge invite");
					} else {
						MessageWindow("Challenge invite sent to " + targetName);
						challengeID = response.ChallengeInstanceId;
						network.ChallengeID = challengeID;
					}
				});
		} else {
			MessageWindow("You need to select a friend to challenge");
		}
	}
	/// <summary>
	/// Set while an incoming challenge is shown and cleared by challengeLockTimer one second later.
	/// Further challenge messages in that second are ignored.
	/// </summary>
	bool challengeInitiated = false;
	/// <summary>
	/// Reads the difficulty back from the message text written by ChallengeFriend. 1f formats as
	/// "1" and 1.2f as "1.2"; any other text, such as "1.5", is treated as impossible. Messages
	/// that arrive while offline are dropped.
	/// </summary>
	void PlayerChallenged(ChallengeIssuedMessage message){
		if (!Offline && !challengeInitiated) {
			challengeInitiated = true; //prevent spamming the message
			StartCoroutine (challengeLockTimer());
			//show challenge window
			challengedWindow.SetActive (true);

			// Stored for AcceptChallenge and DeclineChallenge, which send this id.
			network.ChallengeID = message.Challenge.ChallengeId;

			if (message.Message == "1") {
				network.Difficulty = 1f;
				challengedWindow.transform.Find ("ChallengedText").GetComponent<Text> ().text = message.Who + " has challenged you to a Normal match!";
			} else if(message.Message == "1.2") {
				network.Difficulty = 1.2f;
				challengedWindow.transform.Find ("ChallengedText").GetComponent<Text> ().text = message.Who + " has challenged you to a Hard match!";
			} else {
				network.Difficulty = 1.5f;
				challengedWindow.transform.Find ("ChallengedText").GetComponent<Text> ().text = message.Who + " has challenged you to an Impossible match!";
			}
		}
	}
	/// <summary>
	/// Releases the one-second lock set by PlayerChallenged.
	/// </summary>
	IEnumerator challengeLockTimer(){
		yield return new WaitForSeconds (1f);
		challengeInitiated = false;
	}
	/// <summary>
	/// Accepts the challenge whose id PlayerChallenged stored. Only a failure is handled here.
	/// </summary>
	public void AcceptChallenge(){
		//handles logic when player joins a challeenge. 
		new AcceptChallengeRequest ()
			.SetChallengeInstanceId (network.ChallengeID)
			.Send ((response) => {
				if (response.HasErrors) {
					print (response.JSONString);
					MessageWindow("Problem accepting challenge");
				} else {
					//no erorrs? go challenge time!
				}
			});

	}
	/// <summary>
	/// Declines the stored challenge; the reply is only logged.
	/// </summary>
	public void DeclineChallenge(){
		new DeclineChallengeRequest ()
			.SetChallengeInstanceId (network.ChallengeID)
			.Send ((response) => {
				if (!response.HasErrors) {
					print ("Denied!");
				}
			});
	}
	/// <summary>
	/// Refreshes the account label every two seconds for as long as it runs. LogOut ends it through
	/// StopAllCoroutines.
	/// </summary>
	IEnumerator OnlineOrNot(){
		//constantly updates the connection state for the player
		while (true) {
			if(GS.Available){
				accountName.text = "Logged in as " + network.playerName;
			} else{
				accountName.text = "Lost connection";
			}
				
			yield return new WaitForSeconds(2f);
		}
	}
	
	/// <summary>
	/// Uses two chained requests: findPlayers turns the typed name into an id, then friendRequest
	/// sends the request to that id. The early return keeps the second request from going out when
	/// no player is found.
	/// </summary>
	public void AddFriend(){
		//adds a friend
		string friendName = addFriendInputField.GetComponent<Text>().text;
		print (friendName + " " + network.playerName);
		if (friendName.ToLower () != network.playerName.ToLower ()) {
			new LogEventRequest ()
				.SetEventKey ("findPlayers")//finds the player by the user name
				.SetEventAttribute ("userName", friendName)
				.Send ((response) => {
					string playerID = string.Empty;
					if (response.HasErrors || response.JSONString.Length < 110) { //no data with brackets is no player, as in ChallengeByName
						MessageWindow("No player by that name");
						return;
					} else {
						string jsonString = response.JSONString;
						string[] substrings = null;
						substrings = jsonString.Split(',');
					
						playerID = substrings[4]; //gets the id part of json
						playerID = playerID.Substring(5); //remove 'userID'
						playerID = playerID.Remove(playerID.Length-4); //remove tail
						playerID = playerID.Replace("\"",string.Empty);
					}
					// Runs inside the first reply, so playerID is already extracted when this is
					// sent.
					new LogEventRequest ()
						.SetEventKey ("friendRequest")//logs that you want to add friend
						.SetEventAttribute ("player_id", playerID)//so there is an incomming request
						.Send ((response2) => {
							if(response2.HasErrors){
								string json = response2.Errors.JSON.ToString();
								// Error text containing "already made" means a request to this
								// player is already pending. Any other error is shown as an
								// unknown name.
								if(json.Contains("already made")){
									MessageWindow("Friend request alredy pending");
								} else{
									MessageWindow("No player by that name");
								}
							} else{
								MessageWindow("Friend request sent to " + friendName);
							}
							print (response2.JSONString.ToString());
						});
				});
		} else {
			MessageWindow("You cannot add yourself");
		}
	}
	public void FriendRequest(ScriptMessage message){
		//fires when a script message is sent back from the server
		if (message.ExtCode.Contains ("friend")) {
		}
	}
	
	/// <summary>
	/// Fetches all friends through getPlayerFriends. It turns the script data text into parallel id
	/// and name lists by trimming and splitting it, then builds the rows. On an error reply, the
	/// return leaves the current rows untouched.
	/// </summary>
	public void GetFriendslist(){
		//called to get the friendslist
		string[] friendArray = null;
		
		//multiplayer list
		List<string> friendNames = new List<string>();
		List<string> friendIds = new List<string>();
		
		new LogEventRequest ()
			.SetEventKey ("getPlayerFriends")
			.SetEventAttribute ("group","all")
			.Send ((response) => {
			if (response.HasErrors) {
				MessageWindow("Problem retrieving friends list");
				print (response.Errors.ToString());
				return;
			} else {
				GSData scriptData = response.ScriptData;
				string scriptString = scriptData.JSON.ToString();
				//remove extra stuff
				scriptString = scriptString.Substring(16); //remove user name part
				scriptString = scriptString.Remove(Math.Max(scriptString.Length-3, 0)); //remove "]}" or other stuff (all of an empty list)
				// With quotes and closing braces removed, the split on commas turns each remaining
				// piece into one friend entry.
				scriptString = scriptString.Replace("\"",string.Empty);
				scriptString = scriptString.Replace("}",string.Empty);
				friendArray = scriptString.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries); //string has been split into field array
			}
			//multiplayer
			foreach(string s in friendArray){
				// Each piece is split on colons. Characters before the first colon form the id,
				// characters after the second form the name, and those in between are skipped. For
				// example, "a1:x:Bob" gives id "a1" and name "Bob".
				string friendId = string.Empty;
				string friendName = string.Empty;
				int counter = 0;
				foreach(char c in s){
					if(c==':'){
						counter++;
					}else if(counter == 0){
						friendId += c;
					} else if(counter == 2 && c!='}') {
						friendName += c;
					}
				}
				friendIds.Add(friendId);
				friendNames.Add(friendName);
			}
			// The two lists share indexes, so friendIds[n] belongs to friendNames[n].
			MakeFriendsList(friendNames,friendIds);
		});
		
	}
	/// <summary>
	/// Called from each friend row's click handler. It sets the target that ChallengeFriend uses.
	/// </summary>
	public void SelectName (string newName, string newID){
		targetName = newName;
		targetID = newID;
	}
	
	/// <summary>
	/// Rebuilds the friend rows. Old rows are destroyed, one friendHolder copy is made per name,
	/// and each row gets a click handler and its own online status request.
	/// </summary>
	void MakeFriendsList(List<string> friends, List<string> friendIds){
		//delete old friendlist
		foreach (Transform child in friendsListContent.transform) {
			// Destroy takes effect at the end of the frame, so destroying children while looping
			// over them does not disturb the loop.
			GameObject.Destroy (child.gameObject);
		}
		
		foreach (string friend in friends) {
			GameObject afriend = GameObject.Instantiate(friendHolder,transform.position,Quaternion.identity);
			afriend.transform.parent = friendsListContent.transform;
			// Reset after parenting so the row keeps a scale of 1 inside the panel.
			afriend.transform.localScale = new Vector3(1f,1f,1f);
				//main menu list
				afriend.transform.GetChild (0).GetComponent<Text>().text = friend; //set name
				// IndexOf returns the first match, so two friends with the same name both use the
				// first one's id.
				int counter = friends.IndexOf (friend); //id of current friend
				// friend and counter are new for each iteration, so each handler keeps its own
				// row's values.
				afriend.GetComponent<Button> ().onClick.AddListener (() => {
					SelectName (friend,friendIds[counter]);
				});

			// Check if online/offline
				if (friendIds [counter] != string.Empty) {
					new LogEventRequest ()
						.SetEventKey ("onlineStatus")
						.SetEventAttribute ("friend", friendIds [counter])
						.Send ((response) => {
							if (response.HasErrors) {
								afriend.transform.GetChild(1).GetComponent<Text>().text = "Unknown";
								afriend.transform.GetChild(1).GetComponent<Text>().color = Color.grey;
							} else {
								string status = response.JSONString;
								// Any reply text containing "true" counts as online.
								if (status.Contains ("true")) {
									afriend.transform.GetChild(1).GetComponent<Text>().text = "Online";
									afriend.transform.GetChild(1).GetComponent<Text>().color = Color.green;
								} else {
									afriend.transform.GetChild(1).GetComponent<Text>().text = "Offline";
									afriend.transform.GetChild(1).GetComponent<Text>().color = Color.red;
								}
							}
						});
				}
		}
		//stop scroll
		friendsList.verticalNormalizedPosition = 1f;
	}

	public void RemoveFriend(){
	}

	/// <summary>
	/// Chooses whether the Get*Leaderboard methods read the single player or the multiplayer
	/// boards. It is set through MultiplayerLeaderboardBool.
	/// </summary>
	bool multiplayerLeaderboard = false;
	public bool MultiplayerLeaderboardBool{
		get{return multiplayerLeaderboard;}
		set{multiplayerLeaderboard = value;}
	}
	/// <summary>
	/// Shows the stored best score for each difficulty. A missing key leaves that text as it was.
	/// </summary>
	public void GetOfflineLeaderboard(){
        //display local highscores
        if (PlayerPrefs.HasKey("BestNormal"))
        {
            int bestNormalScore = PlayerPrefs.GetInt("BestNormal");
            offlineBestNormal.text = bestNormalScore.ToString();
        }
        if (PlayerPrefs.HasKey("BestHard"))
        {
            int bestHardScore = PlayerPrefs.GetInt("BestHard");
            offlineBestHard.text = bestHardScore.ToString();
        }
        if (PlayerPrefs.HasKey("BestImpossible"))
        {
            int bestImpossibleScore = PlayerPrefs.GetInt("BestImpossible");
            offlineBestImpossible.text = bestImpossibleScore.ToString();
        }
	}
	/// <summary>
	/// Loads the top 10 of the normal board selected by multiplayerLeaderboard into the fixed rows
	/// under the leaderboard content. Entry i goes to row i, whose children 0, 1 and 2 show rank,
	/// user name and score. GetHardLeaderboard and GetImpossibleLeaderboard follow the same pattern
	/// with their own codes.
	/// </summary>
	public void GetNormalLeaderboard() {
		//normal data
		if (!multiplayerLeaderboard) {
			new LeaderboardDataRequest ()
			.SetEntryCount (10)
			.SetLeaderboardShortCode ("HS_SINGLE_NORMAL")
				.Send ((response) => {
					
				if (response.HasErrors) {
					MessageWindow("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data)
					{
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = entry.Rank.ToString();
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = entry.UserName;
						// The score key inside each entry is the short code without its "HS_"
						// prefix.
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = entry.BaseData.GetInt("SINGLE_NORMAL").ToString();
						i++;
					}
				}
				// The player's own entry is requested whether or not the board loaded.
				DisplayPlayerScore("HS_SINGLE_NORMAL","SINGLE_NORMAL");
			});
		} else {
			new LeaderboardDataRequest ()
			.SetEntryCount (10)
			.SetLeaderboardShortCode ("HS_MULTI_NORMAL")
			.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data)
					{
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = entry.Rank.ToString();
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = entry.UserName;
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = entry.BaseData.GetInt("MULTI_NORMAL").ToString();
						i++;
					}
				}
				DisplayPlayerScore("HS_MULTI_NORMAL","MULTI_NORMAL");
			});
		}

	}
	/// <summary>
	/// Same as GetNormalLeaderboard for the hard boards.
	/// </summary>
	public void GetHardLeaderboard(){
		//hard data
		if (!multiplayerLeaderboard) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_SINGLE_HARD")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data)
					{
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = entry.Rank.ToString();
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = entry.UserName;
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = entry.BaseData.GetInt("SINGLE_HARD").ToString();
						i++;
					}
				}
				DisplayPlayerScore("HS_SINGLE_HARD","SINGLE_HARD");
			});
		} else {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_MULTI_HARD")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data)
					{
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = entry.Rank.ToString();
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = entry.UserName;
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = entry.BaseData.GetInt("MULTI_HARD").ToString();
						i++;
					}
				}
				DisplayPlayerScore("HS_MULTI_HARD","MULTI_HARD");
			});
		}
	}
	/// <summary>
	/// Same as GetNormalLeaderboard for the impossible boards.
	/// </summary>
	public void GetImpossibleLeaderboard(){
		//impossible data
		if (!multiplayerLeaderboard) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode("HS_SINGLE_IMPOSSIBLE")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data)
					{
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = entry.Rank.ToString();
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = entry.UserName;
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = entry.BaseData.GetInt("SINGLE_IMPOSSIBLE").ToString();
						i++;
					}
				}
				DisplayPlayerScore("HS_SINGLE_IMPOSSIBLE","SINGLE_IMPOSSIBLE");
			});
		} else {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode("HS_MULTI_IMPOSSIBLE")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data)
					{
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = entry.Rank.ToString();
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = entry.UserName;
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = entry.BaseData.GetInt("MULTI_IMPOSSIBLE").ToString();
						i++;
					}
				}
				DisplayPlayerScore("HS_MULTI_IMPOSSIBLE","MULTI_IMPOSSIBLE");
			});
		}
	}
	/// <summary>
	/// Reloads the multiplayer board for whichever difficulty button is not interactable, which is
	/// the selected one, checking normal, hard and impossible in that order. If all three are
	/// interactable, nothing loads.
	/// </summary>
	public void MultiplayerLeaderboard(){
		if (!normalButton.interactable) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_MULTI_NORMAL")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data)
					{
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = entry.Rank.ToString();
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = entry.UserName;
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = entry.BaseData.GetInt("MULTI_NORMAL").ToString();
						i++;
					}
				}
				DisplayPlayerScore("HS_MULTI_NORMAL","MULTI_NORMAL");
			});
		} else if (!hardButton.interactable) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_MULTI_HARD")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data)
					{
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = entry.Rank.ToString();
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = entry.UserName;
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = entry.BaseData.GetInt("MULTI_HARD").ToString();
						i++;
					}
				}
				DisplayPlayerScore("HS_MULTI_HARD","MULTI_HARD");
			});
		} else if (!impossibleButton.interactable) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_MULTI_IMPOSSIBLE")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data)
					{
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = entry.Rank.ToString();
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = entry.UserName;
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = entry.BaseData.GetInt("MULTI_IMPOSSIBLE").ToString();
						i++;
					}
				}
				DisplayPlayerScore("HS_MULTI_IMPOSSIBLE","MULTI_IMPOSSIBLE");
			});
		}
	}
	/// <summary>
	/// Same selection rule as MultiplayerLeaderboard, but loads the single player boards.
	/// </summary>
	public void SingleplayerLeaderboard(){
		if (!normalButton.interactable) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_SINGLE_NORMAL")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data)
					{
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = entry.Rank.ToString();
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = entry.UserName;
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = entry.BaseData.GetInt("SINGLE_NORMAL").ToString();
						i++;
					}
				}
				DisplayPlayerScore("HS_SINGLE_NORMAL","SINGLE_NORMAL");
			});
		} else if (!hardButton.interactable) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode("HS_SINGLE_HARD")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data)
					{
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = entry.Rank.ToString();
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = entry.UserName;
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = entry.BaseData.GetInt("SINGLE_HARD").ToString();
						i++;
					}
				}
				DisplayPlayerScore("HS_SINGLE_HARD","SINGLE_HARD");
			});
		} else if (!impossibleButton.interactable) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_SINGLE_IMPOSSIBLE")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data)
					{
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = entry.Rank.ToString();
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = entry.UserName;
						leaderboard.transform.GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = entry.BaseData.GetInt("SINGLE_IMPOSSIBLE").ToString();
						i++;
					}
				}
				DisplayPlayerScore("HS_SINGLE_IMPOSSIBLE","SINGLE_IMPOSSIBLE");
			});
		}
	}
	/// <summary>
	/// Requests the player's entry on one board and pulls the score and rank out of the raw reply
	/// text by splitting it on commas. Each value is the text after the first colon in its piece.
	/// For example, the piece "SINGLE_NORMAL":250 yields 250. Missing values show as N/A.
	/// </summary>
	void DisplayPlayerScore(string eventKey, string eventAttribute){
		//display your score below the leaderboard
		List<string> leaderboards = new List<string> ();
		leaderboards.Add (eventKey);
		new GetLeaderboardEntriesRequest ()
			.SetLeaderboards (leaderboards)
			.Send ((response) => {
			if (!response.HasErrors) {
				bool start = false;
				string jsonString = response.JSONString;
				string stringScore = string.Empty;
				string stringRank = string.Empty;
				
				//split up into different fields
				string[] substrings = null;
				substrings = jsonString.Split(',');
				foreach (string s in substrings) {
					// The short code, such as HS_SINGLE_NORMAL, also contains the score key, so
					// pieces containing "HS" are skipped. If more than one piece matches, their
					// texts run together.
					if (s.Contains (eventAttribute) && !s.Contains ("HS")) {
						start = false;
						foreach (char c in s) {
							if (start) {
								stringScore += c;
							}
							if (c == ':') {
								start = true;
							}
						}
					} else if (s.Contains ("rank")) {
						start = false;
						foreach (char c in s) {
							// A closing brace after the rank digits is left out of the rank.
							if (start && c!= '}') {
								stringRank += c;
							}
							if (c == ':') {
								start = true;
							}
						}
					}
				}
				myName.text = network.playerName;
				if (stringScore == string.Empty) {
					myScore.text = "N/A";
				} else {
					myScore.text = stringScore;
				}
				if (stringRank == string.Empty) {
					myRank.text = "N/A";
				} else {
					myRank.text = stringRank;
				}
			} else {
				print ("problem uploading highscore");
			}
		});
	}
	
	
	/// <summary>
	/// Reads the player's three multiplayer ratings in one request and stores them on the
	/// NetworkScript. It uses the same split-and-after-colon parsing as DisplayPlayerScore.
	/// </summary>
	void UpdateMyLeaderboardRatings() {
		//store my normal,hard and imposible ratings during login
		List<string> leaderboards = new List<string> ();
		leaderboards.Add ("HS_MULTI_NORMAL");
		leaderboards.Add ("HS_MULTI_HARD");
		leaderboards.Add ("HS_MULTI_IMPOSSIBLE");
		new GetLeaderboardEntriesRequest ()
			.SetLeaderboards (leaderboards)
			.Send ((response) => {
			if (!response.HasErrors) {
				bool start = false;
				string jsonString = response.JSONString;
				string stringScore = string.Empty;
				
				//split up into different fields
				string[] substrings = null;
				substrings = jsonString.Split(',');
				foreach (string s in substrings) {
					if (s.Contains ("MULTI_NORMAL") && !s.Contains ("HS")) {
						start = false;
						foreach (char c in s) {
							if (start) {
								stringScore += c;
							}
							if (c == ':') {
								start = true;
							}
						}
						// int.Parse needs the text after the colon to be digits only. stringScore
						// is cleared next so the following rating starts empty.
						network.MyNormalRating = int.Parse (stringScore);
						stringScore = string.Empty;
					}
					if (s.Contains ("MULTI_HARD") && !s.Contains ("HS")) {
						start = false;
						foreach (char c in s) {
							if (start) {
								stringScore += c;
							}
							if (c == ':') {
								start = true;
							}
						}
						network.MyHardRating = int.Parse (stringScore);
						stringScore = string.Empty;
					}
					if (s.Contains ("MULTI_IMPOSSIBLE") && !s.Contains ("HS")) {
						start = false;
						foreach (char c in s) {
							if (start) {
								stringScore += c;
							}
							if (c == ':') {
								start = true;
							}
						}
						network.MyImpossibleRating = int.Parse (stringScore);
						stringScore = string.Empty;
					}
				}
				// A stored matchRecorded of 2 triggers SaveMultiplayerScore(false). Setting the
				// key to 1 afterwards means the next run of this method does not send it again.
				if(PlayerPrefs.GetInt("matchRecorded") == 2){
					network.SaveMultiplayerScore (false);
					PlayerPrefs.SetInt ("matchRecorded", 1);
				}
			} else {
				print ("problem uploading highscore");
			}
		});
	}
}
