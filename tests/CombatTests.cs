using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

// A wave fought in an offline Human game: minions walk to the king, legionnaires and the king hit them
// (melee and projectiles, damage by damage type against armor), bounty, leaks, death
[Collection("Engine")]
public class CombatTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from a reset engine in a new
    /// offline Human game.
    /// </summary>
    public CombatTests()
    {
        EngineLoop.Reset();
        Session.Start();
        Session.PlayOffline();
        Session.StartSinglePlayerHuman();
    }

    // The minions alive, and the hitpoints each unit (or minion) lost or gained in each frame until the wave is over
    public static List<BaseBehaviour> Minions() =>
        GameObject.Find("MinionsAlive").transform.Cast<Transform>().Select(t => t.GetComponent<BaseBehaviour>()).ToList();

    /// <summary>
    /// Runs frames until the wave ends or the time runs out. Frame 0 runs even before a wave
    /// starts. Minions are listed again every frame, so new spawns join and destroyed ones drop
    /// out.
    /// </summary>
    public static List<(BaseBehaviour unit, float change)> Watch(IEnumerable<BaseBehaviour> units, Action perFrame = null, float seconds = 300f)
    {
        var changes = new List<(BaseBehaviour, float)>();
        var last = new Dictionary<BaseBehaviour, float>();
        for (int i = 0; i < seconds / EngineLoop.StepSeconds && (Session.Flow.waveActive || i == 0); i++)
        {
            foreach (BaseBehaviour u in units.Concat(Minions()))
                if (u != null && u.startDone)
                {
                    // A unit's first reading only sets its baseline, so spawn hitpoints never
                    // count as a change. A loss is negative.
                    if (last.TryGetValue(u, out float hp) && hp != u.Hitpoint) changes.Add((u, u.Hitpoint - hp));
                    last[u] = u.Hitpoint;
                }
            Session.Frame();
            perFrame?.Invoke();
        }
        return changes;
    }

    // A loss made of up to four whole hits of the given sizes
    public static bool Hits(float change, params float[] hits) => Sum(-change, hits, 0, 4);

    /// <summary>
    /// Subset sum with repeats: each step either takes size i again or moves on, with at most n
    /// hits and a tolerance of 0.01. Hits(-90, 45) holds with two hits, Hits(-50, 45) fails, and a
    /// gain never matches.
    /// </summary>
    static bool Sum(float left, float[] hits, int i, int n) =>
        Math.Abs(left) < 0.01f || (n > 0 && i < hits.Length && left > 0 && (Sum(left - hits[i], hits, i, n - 1) || Sum(left, hits, i + 1, n)));

    [Fact]
    public void MinionsWalkToTheKingWhoKillsTheLeaksForHalfBounty()
    {
        BaseBehaviour king = Session.King;
        int gold = Session.Bank.Gold;
        Session.Click("NextWaveBtn");
        Session.Frames(3f);

        List<BaseBehaviour> goblins = Minions();
        Assert.Equal(8, goblins.Count);
        Assert.All(goblins, g => Assert.Equal(Scenes.KingPosition, g.GetComponent<NavMeshAgent>().destination));

        var bounties = new List<string>();
        // The texts are added again every frame, so the list holds repeats and is only tested for
        // membership.
        var changes = Watch(new[] { king }, () => bounties.AddRange(GameObject.Find("RandomStuff").GetComponentsInChildren<TextMesh>().Select(t => t.text)));
        // a goblin's melee hit on the king: Normal damage against Hero armor; the king's projectiles: Chaos, full damage
        float goblinHit = 6f * DamageRatios.calculate(DamageType.Normal, ArmorType.Hero);
        Assert.Contains(changes, c => c.unit == king && c.change < 0); // (a regeneration tick may fall in the same frame)
        // Subtracting HpReg removes a regeneration tick from the same frame: -X + reg becomes -X.
        Assert.All(changes.Where(c => c.unit == king && c.change < 0), c => Assert.True(Hits(c.change, goblinHit) || Hits(c.change - king.HpReg, goblinHit), "king lost " + c.change));
        Assert.All(changes.Where(c => c.unit != king), c => Assert.True(Hits(c.change, 45f), "goblin lost " + c.change));

        Session.Frames(1.5f);
        Assert.False(Session.Flow.waveActive);
        // The king kills the leaks, so they count in both totals.
        Assert.Equal(8, Session.Flow.EnemiesLeaked);
        Assert.Equal(8, Session.Flow.EnemiesKilled);
        Assert.Equal(0, Session.Bank.MinionsLeft);
        Assert.Empty(Minions());
        Assert.Contains("+2", bounties); // a leak pays price / 2 + 1
        // Eight leaks at 2 each, plus the income and the wave 1 bonus of 13.
        Assert.Equal(gold + 8 * 2 + Session.Bank.Income + 13, Session.Bank.Gold);
        Assert.InRange(king.healthBar.sizeDelta.x - king.Hitpoint / king.MaxHitpoint * 100f, -0.1f, 0.1f); // within a regeneration tick
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void LegionnairesHitByDamageTypeAgainstArmorAndEarnTheBounty()
    {
        // Pays for the footman (50) and the archer (70).
        Session.Bank.AddGold(100);
        BaseBehaviour footman = Session.PlaceLegionnaire(0).GetComponent<BaseBehaviour>();
        BaseBehaviour archer = Session.PlaceLegionnaire(1).GetComponent<BaseBehaviour>();
        int gold = Session.Bank.Gold;
        Session.Flow.WaveNumber = 2; // the third wave next, as the DebugScript's start wave sets it: ten Bandits
        Session.Click("NextWaveBtn");

        var changes = Watch(new[] { footman, archer });

        // Bandits' projectiles: Piercing 10 against the footman's Heavy and the archer's Medium armor; the footman's
        // Normal 16 (melee), the archer's Piercing 14 (projectiles) and the king's Chaos 45 against their Light armor
        Assert.Contains(changes, c => c.unit == footman);
        // Piercing 10 is 8.5 against Heavy and 9 against Medium.
        Assert.All(changes.Where(c => c.unit == footman), c => Assert.True(Hits(c.change, 10f * 0.85f), "footman lost " + c.change));
        Assert.All(changes.Where(c => c.unit == archer), c => Assert.True(Hits(c.change, 10f * 0.9f), "archer lost " + c.change));
        var banditLosses = changes.Where(c => c.unit != footman && c.unit != archer).ToList();
        Assert.Contains(banditLosses, c => Hits(c.change, 16f * 0.9f));
        Assert.Contains(banditLosses, c => Hits(c.change, 14f * 1.2f));
        Assert.All(banditLosses, c => Assert.True(Hits(c.change, 16f * 0.9f, 14f * 1.2f, 45f), "bandit lost " + c.change));

        // bounty 5 a kill, 5 / 2 + 1 a leak, and the bonus of wave 3
        GameFlowScript flow = Session.Flow;
        // EnemiesKilled counts the leaks too, so it is all ten. Fewer than ten leaks means the
        // legionnaires killed some.
        Assert.False(flow.waveActive);
        Assert.Equal(10, flow.EnemiesKilled);
        Assert.True(flow.EnemiesLeaked < 10);
        // With 2 leaks this is 5 × 8 + 3 × 2 = 46 gold, plus the income and 19.
        Assert.Equal(gold + 5 * (10 - flow.EnemiesLeaked) + 3 * flow.EnemiesLeaked + Session.Bank.Income + 19, Session.Bank.Gold);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
