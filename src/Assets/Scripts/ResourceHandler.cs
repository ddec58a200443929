/*
 * Tracks the player's gold, wood, workers, wood income, upgrade cost, income, minions left and
 * networth, and mirrors them into HUD text. Start looks up every HUD child and overlay, so the
 * other methods rely on it having run first. Each changing method updates a field and then calls
 * UpdateText. Gold changes also refresh the build overlay's affordability, and wood changes
 * refresh the king and send overlays. AddDiamond only posts a GameSparks log event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class ResourceHandler : MonoBehaviour {

	Text networthText;
	Text incomeText;
	Text goldText;
	Text woodText;
	/// <summary>
	/// Public for other scripts but kept out of serialization, so the Inspector never sets it;
	/// Start assigns it.
	/// </summary>
	[System.NonSerialized]
	public Text waveNumberText;
	Text workerText;
	Text minionsLeftText;

	LegionnaireList buildOverlay;
	SendList sendOverlay;
	KingUpgrades kingOverlay;

	Transform workerSpawner;

	/// <summary>
	/// These are the starting values in code, and the Inspector can override them.
	/// </summary>
	[SerializeField] int gold = 50;
	[SerializeField] int wood = 80;
	[SerializeField] int woodIncome = 2;
	[SerializeField] int upgradeCost = 40;
	Text workerUpgradeText;

	GameObject nextWave;

	GameFlowScript gameFlow;
	public GameObject upgradeCostText;

	TextAnimation mainTextAnimation;

	void Start () {
		gameFlow = GameObject.Find ("GameFlow").GetComponent <GameFlowScript>();

		nextWave = transform.Find ("WaveInfo").gameObject;
		mainTextAnimation = GameObject.FindWithTag ("TextAnimation").transform.Find ("MainText").GetComponent <TextAnimation> ();

		buildOverlay = GameObject.FindWithTag ("buildOverlay").GetComponent <LegionnaireList>();
		sendOverlay = GameObject.FindWithTag ("sendOverlay").GetComponent <SendList>();
		kingOverlay = GameObject.Find ("KingOverlay").GetComponent <KingUpgrades>();

		goldText = transform.Find ("GoldNumberText").GetComponent <Text> ();
		woodText = transform.Find ("WoodNumberText").GetComponent <Text> ();

		// The minion and wave labels are found by child order under WaveInfo, so reordering those
		// children swaps them.
		minionsLeftText = nextWave.transform.GetChild (0).GetComponent <Text> ();
		waveNumberText = nextWave.transform.GetChild (1).GetComponent <Text> ();

		workerText = transform.Find ("WorkerText").GetComponent <Text> ();
		incomeText = transform.Find ("IncomeText").GetComponent <Text> ();

		networthText = transform.Find ("NetworthText").GetComponent <Text> ();
		workerSpawner = GameObject.Find ("WorkerSpawner").transform;

		// Initial refresh, so the HUD and all three overlays reflect the starting resources before
		// any change happens.
		UpdateText ();
		kingOverlay.UpdateCanAffordUpgrade ();
		buildOverlay.UpdateCanAfford ();
		sendOverlay.UpdateCanAffordSend ();
	}

	public void UpdateText () {
		goldText.text = gold.ToString();
		woodText.text = wood.ToString();
		// Shows the worker count against the wood income, e.g. 3 workers and income 2 display as
		// "3/2".
		workerText.text = Workers.ToString() + "/" + WoodIncome.ToString ();
		minionsLeftText.text = MinionsLeft.ToString ();
		waveNumberText.text = gameFlow.WaveNumber.ToString ();
		incomeText.text = Income.ToString ();
		networthText.text = Networth.ToString ();
		// upgradeCostText is assigned outside this class and must carry a Text component.
		upgradeCostText.GetComponent <Text>().text = UpgradeCost.ToString ();
	}

	//gold
	public int Gold {
		get { return gold;}
		set { gold = value;}
	}
	public void PayGold (int goldAmount) {
		// Only the build overlay is refreshed here; the send and king overlays are refreshed by
		// the wood methods instead.
		gold -= goldAmount;
		buildOverlay.UpdateCanAfford ();
		UpdateText ();
	}

	public void AddGold (int goldAmount) {
		gold += goldAmount;
		buildOverlay.UpdateCanAfford ();
		UpdateText ();
	}

	//wood
	public int Wood {
		get { return wood;}
		set { wood = value;}
	}

	public void PayWood (int woodAmount) {
		wood -= woodAmount;
		kingOverlay.UpdateCanAffordSpell ();
		kingOverlay.UpdateCanAffordUpgrade ();
		sendOverlay.UpdateCanAffordSend ();
		UpdateText ();
	}

	public void AddWood (int woodAmount) {
		wood += woodAmount;
		// Income is also added to GameFlow's ore total, which PayWood never lowers, so that total
		// counts everything collected.
		gameFlow.OreCollected += woodAmount;
		kingOverlay.UpdateCanAffordSpell ();
		kingOverlay.UpdateCanAffordUpgrade ();
		sendOverlay.UpdateCanAffordSend ();
		UpdateText ();
	}

	//workers
	[SerializeField] GameObject worker;
	[SerializeField] public int workerCost;
	[SerializeField] public int maxWorkers;
	[SerializeField] int workers;

	public int Workers {
		get { return workers;}
		set { workers = value;}
	}

	public void AddWorker () {
		// Spawns the worker prefab at the spawner with no rotation, then bumps the count the HUD
		// shows.
		Instantiate (worker, workerSpawner.position, Quaternion.identity);
		workers++;
		UpdateText ();
	}

	// workerUpgrades
	public int WoodIncome {
		get { return woodIncome;}
		set { woodIncome = value;}
	}
	public void AddWoodIncome () {
		woodIncome++;
		UpdateText ();
	}

	public int UpgradeCost {
		get { return upgradeCost;}
		set { upgradeCost = value;}
	}
	public void AddUpgradeCost () {
		// Each call raises the cost by a fixed 10, e.g. 40 becomes 50, then 60.
		upgradeCost += 10;
		UpdateText ();
	}

	//income
	int income;
	public int Income {
		get { return income;}
		set { income = value;}
	}

	public void AddIncome (int incomeAmount) {
		Income += incomeAmount;
		UpdateText ();
	}

	// send
	int minionsLeft;

	public int MinionsLeft {
		get { return minionsLeft; }
		set { minionsLeft = value; }
	}

	/// <summary>
	/// A negative amount lowers the count.
	/// </summary>
	public void UpdateMinionsLeft (int amount) {
		MinionsLeft += amount;
		UpdateText ();
	}

	/// <summary>
	/// The wave number itself lives in GameFlow and is read by UpdateText, so this only redraws.
	/// </summary>
	public void UpdateWaveNumber () {
		UpdateText ();
	}

	// networth
	int networth;

	public int Networth {
		get { return networth; }
		set { networth = value; }
	}

	public void AddNetworth (int amount) {
		
		Networth += amount;
		UpdateText ();
	}

	public void AddDiamond (int diamondAmount) {
		// Posts a "diamondHandler" event with the amount. The callback is empty, so the reply is
		// ignored and no local diamond count changes.
		new LogEventRequest ().SetEventKey ("diamondHandler").SetEventAttribute ("amount", diamondAmount).Send ((response) => {

		});
	}
}
