/*
 * Checks an offline Human game from its first build phase: one test buys a legionnaire and fights
 * the first wave, and the other reads a placed unit's upgrade list.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game started as the example's program starts it: splash, start menu, offline, single player, Human team
[Collection("Engine")]
public class StartTests
{
    public StartTests()
    {
        EngineLoop.Reset();
        Session.Start();
        Session.PlayOffline();
        Session.StartSinglePlayerHuman();
    }

    [Fact]
    public void OfflineGamePlacesALegionnaireAndFightsAWave()
    {
        GameObject placed = Session.PlaceLegionnaire(0);
        Assert.NotNull(placed);
        Assert.Contains("Bought " + placed.name + " for 50 gold", Session.Messages);
        int goldAfterBuying = Session.Bank.Gold;

        Session.FightWaves(1);

        Assert.Equal(1, Session.Flow.WaveNumber);
        Assert.True(Session.Flow.EnemiesKilled > 0);
        Assert.Contains("13 gold was awarded for completing the wave", Session.Messages);
        // The gold must rise by more than the 13 awarded for the wave, so bounties for kills were
        // paid on top.
        Assert.True(Session.Bank.Gold > goldAfterBuying + 13, "bounty gold was paid for the kills");
        Assert.False(Session.Flow.waveActive);
        Assert.True(Session.Flow.BuildingTime > 0f, "the next build phase has begun");
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void UpgradeListHasTheUpgradesThenEmptyTiersThenSell()
    {
        GameObject placed = Session.PlaceLegionnaire(0);
        UpgradesScript upgrades = placed.GetComponent<UpgradesScript>();
        GameObject empty = GameObject.FindWithTag("buildOverlay").GetComponent<LegionnaireList>().empty;

        var entries = upgrades.makeList();

        // makeList returns six entries: the unit's upgrades in order, then the overlay's empty
        // object up to index 4, then Sell at index 5. With two upgrades, for example, entries 2 to
        // 4 are the empty object.
        Assert.Equal(6, entries.Count);
        Assert.Same(upgrades.list[0], entries[0]);
        for (int tier = upgrades.list.Count; tier < 5; tier++) Assert.Same(empty, entries[tier]);
        Assert.Equal("Sell", entries[5].GetComponent<Image>().sprite.name);
    }
}
