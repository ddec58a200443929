/*
 * Plays the single-player economy offline by driving the game scene the way a player does: clicks
 * on named buttons, drags and clicks on icons, and frames run for given seconds. Each test checks
 * the outcome in the bank, the game flow, the UI texts and the messages the game posts. Start
 * values go into the DebugScript through a sceneLoaded handler, so DebugStart must be called
 * before StartSinglePlayerHuman loads the game scene. Ticks predicts how many mining ticks fall
 * within a span from a worker's countdown and interval, and two tests compare ore against that
 * prediction.
 */
using System;
using System.Linq;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The single-player economy played offline (a change of team: by a player owning a team) through the game
// scene's buttons, build panel, send icons and king
[Collection("Engine")]
public class EconomyTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a reset engine loop,
    /// which keeps Exceptions from an earlier test out of this test's final check, and from an
    /// offline session; tests that need the game scene start it themselves.
    /// </summary>
    public EconomyTests()
    {
        EngineLoop.Reset();
        Session.Start();
        Session.PlayOffline();
    }

    /// <summary>
    /// Sets the GS service to null and resets GS after each test, so a test that logs in through
    /// AbilityTests leaves no login behind for the next test.
    /// </summary>
    public void Dispose()
    {
        GS.Service = null;
        GS.Reset();
    }

    // Start values of the game scene's DebugScript, set in its inspector as a developer does (the game sets them after 0.5 s)
    static void DebugStart(params (string field, object value)[] values) =>
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            // The handler acts only on a scene named Scenes.Game. It is added before the scene
            // loads, so the values are written while that scene starts.
            if (scene.name == Scenes.Game) Scenes.Set(GameObject.Find("DebugScript").GetComponent<DebugScript>(), values);
        };

    // The icon (the image a player clicks or drags) of a tier of the build panel or the send panel
    static Image Icon(string panel, int tier, string path = "") => GameObject.Find(panel).transform.Find(path + "Icons/" + tier).GetChild(0).GetComponent<Image>();
    /// <summary>
    /// Build icons sit under Build Overlay/Panel/Icons/&lt;tier&gt;; the tests use tier 0 for the
    /// first legionnaire or its upgrade, 1 for the Archer and 5 for selling.
    /// </summary>
    static Image BuildIcon(int tier) => Icon("Build Overlay", tier, "Panel/");

    static void ClickIcon(Image icon)
    {
        // The click is sent only to an icon the UI lets a player click; tests that expect a
        // refusal check for raycastTarget being false instead.
        Assert.True(icon.raycastTarget, "the icon takes clicks");
        Session.PointerClick(icon.gameObject);
    }

    // Ticks a worker's countdown reaches within the given seconds
    static int Ticks(WorkerBehaviour worker, float seconds) =>
        seconds < worker.timeToNextTick ? 0 : (int)((seconds - worker.timeToNextTick) / worker.timeBetweenMineralTicks) + 1;

    /// <summary>
    /// Looked up again on each read, so workers bought since the last read are counted, one
    /// WorkerBehaviour per worker.
    /// </summary>
    static WorkerBehaviour[] Workers => GameObject.Find("WorkerSpawner").GetComponentsInChildren<WorkerBehaviour>();
    /// <summary>
    /// The living minions are its children, so childCount is the number alive.
    /// </summary>
    static Transform Minions => GameObject.Find("MinionsAlive").transform;

    [Fact]
    public void TeamsAreLockedUnlessOwnedAndTheHumansStartTheGame()
    {
        Session.Click("PlayButton");
        Session.Click("SinglePlayerButton");
        // The team menu appears only after the single-player scene change, so frames run until
        // ChooseTeamButton exists, for up to 10 s.
        Session.RunUntil(() => GameObject.Find("ChooseTeamButton") != null, 10f);
        Session.Click("ChooseTeamButton");
        Transform ui = GameObject.Find("Main UI").transform;
        foreach (string team in new[] { "Orc", "Nature", "Undead", "Prophet" })
        {
            Assert.True(GameObject.Find(team + "Button").transform.Find("Lock").gameObject.activeSelf);
            // Session.Click refuses a locked team with InvalidOperationException, and the same
            // team's button in the in-game TeamSelectMenu is not interactable either.
            Assert.Throws<InvalidOperationException>(() => Session.Click(team + "Button"));
            Assert.False(ui.Find("InGameMenu/TeamSelectMenu/" + team + "Button").GetComponent<Button>().interactable);
        }
        Assert.Equal("Not yet chosen", Session.Flow.currentTeam);

        // Choosing Human sets the team, the starting ore (the bank keeps ore in Wood) of 80 and
        // the Footman as the first build icon; a second click on the active team only posts a
        // message.
        Session.Click("HumanButton");
        Assert.Equal("Human", Session.Flow.currentTeam);
        Assert.Equal(80, Session.Bank.Wood);
        Assert.Equal("Footman", BuildIcon(0).sprite.name);
        Session.Click("HumanButton");
        Assert.Equal("Human team already active", Session.Messages.Last());

        // One frame after the start the menu is gone, there is one worker and the 25 s build phase
        // has begun, a frame already taken off it.
        Session.Click("StartGameButton");
        Session.Frame();
        Assert.Null(GameObject.Find("StartGameMenu"));
        Assert.Equal(1, Session.Bank.Workers);
        Assert.InRange(Session.Flow.BuildingTime, 24.9f, 25f);
        Assert.True(GameObject.FindWithTag("buildOverlay").GetComponent<Animator>().GetBool("Buildmode"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // With a team the server says the player owns: a team chosen after the first costs 200 ore, refused below that
    [Fact]
    public void ATeamChosenAfterTheFirstCostsTwoHundredOre()
    {
        AbilityTests.LogInOwningAndChooseTeam("undead");
        Session.Click("HumanButton");
        // Human, the first choice, is free; Undead then needs 200 ore, and with 80 the change is
        // refused and team and ore stay as they were.
        Session.Click("UndeadButton");
        Assert.Equal("Not Enough Ores", Session.Messages.Last());
        Assert.Equal(("Human", 80), (Session.Flow.currentTeam, Session.Bank.Wood));
        // 80 + 120 makes exactly 200, so the change leaves 0 ore.
        Session.Bank.AddWood(120);
        Session.Click("UndeadButton");
        Assert.Equal("Changed team to Undead and paid 200 ore", Session.Messages.Last());
        Assert.Equal(("Undead", 0, "Ghoul"), (Session.Flow.currentTeam, Session.Bank.Wood, BuildIcon(0).sprite.name));
        // and back to the Humans, chosen before
        Session.Bank.AddWood(200);
        // Going back to a team chosen before still costs 200.
        Session.Click("HumanButton");
        Assert.Equal("Changed team to Humans and paid 200 ore", Session.Messages.Last());
        Assert.Equal(("Human", 0, "Footman"), (Session.Flow.currentTeam, Session.Bank.Wood, BuildIcon(0).sprite.name));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void WaveCycleSpawnsTheWaveScaledByDifficultyPaysTheBonusAndBuildsAgain()
    {
        // A difficulty of 1.3 multiplies each minion's hitpoints and base damage and sets
        // PlayerPrefs "hard" to 1.
        DebugStart(("Difficulty", 1.3f));
        Session.StartSinglePlayerHuman();
        GameFlowScript flow = Session.Flow;
        // The countdown text shows the build time cut to whole seconds.
        Assert.Equal(((int)flow.BuildingTime).ToString(), GameObject.Find("SpawnTime").GetComponent<Text>().text);
        // Stopping 0.1 s before the build time runs out and then going 0.2 s further pins the
        // wave's start between the two checks.
        Session.Frames(flow.BuildingTime - 0.1f);
        Assert.False(flow.waveActive);
        Session.Frames(0.2f);
        Assert.True(flow.waveActive);

        Session.Frames(2f);
        BaseBehaviour goblin = MinionSpawner.wave[0].minion.GetComponent<BaseBehaviour>();
        Assert.Contains("Wave number 1 started, spawning 8 Goblins", Session.Messages);
        Assert.Equal(8, Minions.childCount);
        Assert.Equal(8, Session.Bank.MinionsLeft);
        foreach (Transform minion in Minions)
        {
            // Exact float equality with the wave prefab's value times 1.3.
            Assert.Equal(goblin.MaxHitpoint * 1.3f, minion.GetComponent<BaseBehaviour>().MaxHitpoint);
            Assert.Equal(goblin.BaseDamage * 1.3f, minion.GetComponent<BaseBehaviour>().BaseDamage);
        }
        Assert.Equal(1, PlayerPrefs.GetInt("hard"));

        // With no legionnaire placed, the king is left to kill the eight Goblins; up to 120 s are
        // allowed for that.
        Assert.True(Session.RunUntil(() => !flow.waveActive, 120f), "the last minion's death ends the wave");
        Assert.Equal(0, Session.Bank.MinionsLeft);
        Assert.Equal(8, flow.EnemiesKilled);
        Assert.Contains("13 gold was awarded for completing the wave", Session.Messages);
        // Wave one pays a 13 gold bonus, and the next build phase starts at 25 s again.
        Assert.InRange(flow.BuildingTime, 24.9f, 25f);
        Assert.True(GameObject.Find("SpawnText").activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void NextWaveEarlyPaysTheTicksEachWorkersCountdownWouldReach()
    {
        Session.StartSinglePlayerHuman();
        GameFlowScript flow = Session.Flow;
        ResourceHandler bank = Session.Bank;
        Session.RunUntil(() => flow.BuildingTime <= 22.5f, 5f);
        // From 100 gold two workers at 50 each use up the bank, so the third click is refused and
        // three workers remain.
        Session.Click("BuyWorkerButton");
        Session.Click("BuyWorkerButton");
        Session.Click("BuyWorkerButton");
        Assert.Equal("Not enough gold", Session.Messages.Last());
        Assert.Equal(3, bank.Workers);

        Session.RunUntil(() => flow.BuildingTime <= 14.4f, 10f);
        float left = flow.BuildingTime;
        WorkerBehaviour[] workers = Workers;
        // the time left reaches the countdown of the workers bought later, not that of the first one, a moment behind the timer
        Assert.Contains(workers, w => left % w.timeBetweenMineralTicks < w.timeToNextTick);
        Assert.Contains(workers, w => left % w.timeBetweenMineralTicks >= w.timeToNextTick);
        // Ticks counts for each worker the ticks within the time left: with a countdown of 1.5, an
        // interval of 2 and 14.4 s left, (14.4 - 1.5) / 2 = 6.45, so 6 + 1 = 7 ticks; a countdown
        // longer than the time left gives 0.
        int ore = bank.Wood, ticks = workers.Sum(w => Ticks(w, left));
        // each countdown goes on from where the time left, in the whole seconds the game counts it, leaves it
        float[] next = workers.Select(w => w.timeToNextTick + Ticks(w, (int)left) * w.timeBetweenMineralTicks - (int)left).ToArray();

        // Calling the wave early pays the predicted ticks at once; with the numbers above,
        // (int)left is 14, Ticks gives 7 and the countdown goes on at 1.5 + 7 × 2 - 14 = 1.5.
        Session.Click("NextWaveBtn");

        Assert.Equal(ore + ticks * bank.WoodIncome, bank.Wood);
        Assert.True(flow.waveActive);
        // Each countdown may lie up to 0.1 s below its prediction.
        for (int i = 0; i < workers.Length; i++) Assert.InRange(workers[i].timeToNextTick, next[i] - 0.1f, next[i]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BuildingBuysOnFreeSlotsOnlyWithTheGoldThenUpgradesAndSells()
    {
        Session.StartSinglePlayerHuman();
        ResourceHandler bank = Session.Bank;
        // PlaceLegionnaire returns the placed object, or null when nothing is placed, and the
        // footman sits under its Slot; from 100 gold the Footman leaves 50, and networth and the
        // slot's worth each rise by 50.
        GameObject footman = Session.PlaceLegionnaire(0);
        Slot slot = footman.transform.parent.GetComponent<Slot>();
        Assert.Contains("Bought Footman for 50 gold", Session.Messages);
        Assert.Equal((50, 50, 50), (bank.Gold, bank.Networth, slot.totalWorth));

        // too little gold for the Archer (70): its icon takes no drag
        Assert.Equal("70", GameObject.Find("Build Overlay").transform.Find("Prices/1").GetComponent<Text>().text);
        // With 50 gold the Archer's icon is no raycast target, so the place fails.
        Assert.False(BuildIcon(1).raycastTarget);
        Assert.Null(Session.PlaceLegionnaire(1));

        // a taken slot takes nothing
        var pointer = new PointerEventData { pointerEnter = slot.gameObject };
        // pointerEnter is the footman's own slot, so the drop lands on a taken slot: gold stays 50
        // and the slot keeps one child.
        DragHandler drag = BuildIcon(0).GetComponent<DragHandler>();
        Session.Deliver(() => drag.OnBeginDrag(pointer));
        Session.Deliver(() => drag.OnDrag(pointer));
        Session.Deliver(() => drag.OnEndDrag(pointer));
        Session.Frame();
        Assert.Equal((50, 1), (bank.Gold, slot.transform.childCount));

        // sold in the wave it was built: 100%
        Session.ClickAt(footman.transform.position);
        // Clicking the footman's position selects it; the sell icon is clicked twice, like the
        // upgrade icon, which shows Confirm after its first click.
        ClickIcon(BuildIcon(5));
        ClickIcon(BuildIcon(5));
        Assert.Contains("Sold Footman for 100% and receveied 50 gold", Session.Messages);
        // Selling in the wave it was built refunds all 50 and clears networth, the slot's worth
        // and its Item.
        Assert.Equal((100, 0, 0, null), (bank.Gold, bank.Networth, slot.totalWorth, slot.Item));

        // The slot's name is kept so the slot can be found again after the wave.
        string slotName = Session.PlaceLegionnaire(0).transform.parent.name;
        // a drag in the wave places nothing and gives the icon back
        Session.RunUntil(() => Session.Flow.waveActive, 30f);
        // During a wave placing fails, the icon's CanvasGroup blocks raycasts again and nothing
        // stays marked as dragged.
        Assert.Null(Session.PlaceLegionnaire(0));
        Assert.True(BuildIcon(0).GetComponent<CanvasGroup>().blocksRaycasts);
        Assert.Null(DragHandler.itemBeingDragged);
        Session.FightWaves(1);
        slot = GameObject.Find(slotName).GetComponent<Slot>();
        footman = slot.Item;
        int gold = bank.Gold;
        // The footman was built a wave earlier, and its refund is checked below at 50%.
        Assert.True(gold >= 75, "the wave paid for the upgrade");

        // upgraded for the upgrade's price: the tier's icon shows it, the confirm icon buys it
        Session.ClickAt(footman.transform.position);
        Assert.Equal("Captain", BuildIcon(0).sprite.name);
        ClickIcon(BuildIcon(0));
        Assert.Equal("Confirm", BuildIcon(0).sprite.name);
        ClickIcon(BuildIcon(0));
        Assert.Contains("Upgraded Footman to Captain for 75 gold ", Session.Messages);
        Assert.Equal("Captain", slot.Item.name);
        // The 75 adds to the footman's 50, so networth and slot worth are both 125.
        Assert.Equal((gold - 75, 125, 125), (bank.Gold, bank.Networth, slot.totalWorth));

        // sold a wave after it was built: 50%
        Session.ClickAt(slot.Item.transform.position);
        ClickIcon(BuildIcon(5));
        ClickIcon(BuildIcon(5));
        // Half of 125 is 62.5, paid as 62.
        Assert.Contains("Sold Captain for 50% and receveied 62 gold", Session.Messages);
        Assert.Equal((gold - 75 + 62, 0, null), (bank.Gold, bank.Networth, slot.Item));

        // built, upgraded and sold in the same wave: 100%
        bank.AddGold(100);
        // 100 more gold pays the footman (50) and the upgrade (75); all three steps fall in one
        // wave, so the full 125 comes back and gold ends where it started.
        gold = bank.Gold;
        slot = Session.PlaceLegionnaire(0).transform.parent.GetComponent<Slot>();
        Session.ClickAt(slot.Item.transform.position);
        ClickIcon(BuildIcon(0));
        ClickIcon(BuildIcon(0));
        Session.ClickAt(slot.Item.transform.position);
        ClickIcon(BuildIcon(5));
        ClickIcon(BuildIcon(5));
        Assert.Equal("Sold Captain for 100% and receveied 125 gold", Session.Messages.Last());
        Assert.Equal((gold, 0, null), (bank.Gold, bank.Networth, slot.Item));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void WorkersAreBoughtUpToTheMaximumAndMineTheUpgradedIncome()
    {
        // With 490 gold and workers at 50, nine purchases cost 450, leaving 40, and bring the one
        // starting worker up to the maximum of ten.
        DebugStart(("StartGold", 490));
        Session.StartSinglePlayerHuman();
        ResourceHandler bank = Session.Bank;
        for (int i = 1; i < 10; i++) Session.Click("BuyWorkerButton");
        Assert.Equal((10, 40), (bank.Workers, bank.Gold));
        Assert.Contains("Bought a worker for 50", Session.Messages);
        Assert.Equal("Max workers reached", Session.Messages.Last());
        Assert.Equal("MAXED", GameObject.Find("BuyWorkerButton").transform.Find("Text").GetComponent<Text>().text);
        // At the maximum the button reads MAXED and refuses clicks.
        Assert.Throws<InvalidOperationException>(() => Session.Click("BuyWorkerButton"));
        Assert.Equal(10, Workers.Length);

        Session.Click("UpgradeWorkers");
        Assert.Equal("Upgraded workers for 40 gold and ore", Session.Messages.Last());
        // The worker upgrade takes 40 gold and 40 ore, so gold goes from 40 to 0 and ore from 80
        // to 40; income per tick becomes 3 and the next upgrade costs 50.
        Assert.Equal((3, 0, 40, 50), (bank.WoodIncome, bank.Gold, bank.Wood, bank.UpgradeCost));
        Session.Click("UpgradeWorkers");
        Assert.Equal("Not enough gold and ore", Session.Messages.Last());
        // With no gold left the second upgrade is refused; WorkerText reads workers over ore per
        // tick.
        Assert.Equal("10/3", GameObject.Find("WorkerText").GetComponent<Text>().text);

        int ore = bank.Wood, ticks = Workers.Sum(w => Ticks(w, 7f));
        // At least ten ticks must fall within the 7 s in all, each paying the upgraded 3 ore.
        Assert.True(ticks >= 10);
        Session.Frames(7f);
        Assert.Equal(ore + ticks * 3, bank.Wood);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void SendIsPaidWithOreGivesIncomeAndJoinsTheNextWave()
    {
        Session.StartSinglePlayerHuman();
        ResourceHandler bank = Session.Bank;
        Assert.False(Icon("SendPanel", 7).raycastTarget, "a send dearer than the ore takes no click");
        // The Goblin send takes 20 of the 80 ore and adds 2 income, shown in IncomeText.
        ClickIcon(Icon("SendPanel", 0));
        Assert.Equal("Sent a Goblin for 20 ore and gained 2 income", Session.Messages.Last());
        Assert.Equal((60, 2), (bank.Wood, bank.Income));
        Assert.Equal("2", GameObject.Find("IncomeText").GetComponent<Text>().text);

        Session.RunUntil(() => Session.Flow.waveActive, 30f);
        Session.Frames(2f);
        // Wave one's eight Goblins plus the sent one make 9, and the send list is emptied once it
        // has joined.
        Assert.Equal(9, bank.MinionsLeft);
        Assert.Contains(Minions.Cast<Transform>(), m => m.name == "Send Goblin(Clone)");
        Assert.Empty(GameObject.FindWithTag("sendOverlay").GetComponent<SendList>().toSend);

        // the king kills them all (each pays half its bounty + 1); the next build phase pays the income and the wave bonus
        int gold = bank.Gold, bounties = Minions.Cast<Transform>().Sum(m => m.GetComponent<BaseBehaviour>().Price / 2 + 1);
        Session.FightWaves(1);
        Assert.Equal((9, 9), (Session.Flow.EnemiesKilled, Session.Flow.EnemiesLeaked));
        Assert.Equal(gold + bounties + 2 + 13, bank.Gold);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void KingUpgradesStopAtThirtyEachAndOneSpellIsBought()
    {
        DebugStart(("StartWood", 5000));
        Session.StartSinglePlayerHuman();
        ResourceHandler bank = Session.Bank;
        BaseBehaviour king = Session.King;
        // Each button is clicked 30 times, so 90 upgrades take 4500 of the 5000 ore and add 3
        // income apiece on average, 270 in all.
        float hp = king.MaxHitpoint, reg = king.HpReg, bonus = king.BonusDamage;
        foreach (string button in new[] { "HitpointsButton", "DamageButton", "RegenerationButton" })
        {
            for (int i = 0; i < 30; i++) Session.Click(button);
            Assert.Equal("MAXED", GameObject.Find(button).transform.Find("InfoText").GetComponent<Text>().text);
            Assert.Throws<InvalidOperationException>(() => Session.Click(button));
        }
        Assert.Equal((500, 270), (bank.Wood, bank.Income));
        // Each hitpoint upgrade adds 100 to both max and current hitpoints, each regeneration
        // upgrade 1, each damage upgrade 5.
        Assert.Equal((hp + 3000, hp + 3000), (king.MaxHitpoint, king.Hitpoint));
        Assert.Equal((reg + 30, bonus + 150), (king.HpReg, king.BonusDamage));

        Animator spells = GameObject.Find("BuyKingSpellsBtns").GetComponent<Animator>();
        Camera.main.transform.position = Scenes.KingCameraPosition; // on the king's screen
        Session.ClickAt(king.transform.position);
        Assert.True(spells.GetBool("Activated"), "the king's question mark offers the spells");
        Session.Click("ThornsButton");
        Assert.Equal("You bought Thorns for 150 ore", Session.Messages.Last());
        Assert.Equal(350, bank.Wood);
        Assert.NotNull(king.GetComponent<Thorns>());
        Assert.True(king.MyBuffs.ThornsActive);
        Session.ClickAt(king.transform.position);
        // After Thorns (150 ore) the king's question mark no longer opens the spell buttons, so a
        // second spell cannot be bought.
        Assert.False(spells.GetBool("Activated"), "one spell only");
        Assert.Empty(EngineLoop.Exceptions);
    }
}
