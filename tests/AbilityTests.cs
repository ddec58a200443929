using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static CombatTests;

// Each ability and unit script on a unit of the example's prefabs, fought in an offline Human game (the undead and
// nature ones in a game of a player owning those teams); expected effects follow each script's own rules
[Collection("Engine")]
public class AbilityTests : IDisposable
{
    /// <summary>
    /// Every test rebuilds the engine, whose state is all static; the Engine collection keeps the
    /// tests that share it from running at once.
    /// </summary>
    public AbilityTests()
    {
        EngineLoop.Reset();
        Session.Start();
        Session.PlayOffline();
        Session.StartSinglePlayerHuman();
        Session.Bank.AddGold(3000);
    }

    public void Dispose()
    {
        GS.Service = null;
        GS.Reset();
    }

    // Logs in as the example's online player, who owns these teams because the server says so (granted here, in a test),
    // then Play, Single Player and the game's team chooser
    internal static void LogInOwningAndChooseTeam(params string[] teams)
    {
        // Starts over from an empty engine and drops the offline game the constructor began.
        EngineLoop.Reset();
        OnlineSession.Start();
        OnlineSession.Register();
        foreach (string team in teams) OnlineSession.Server.Own(OnlineSession.Player, team);
        OnlineSession.LogIn();
        Session.Click("PlayButton");
        Session.Click("SinglePlayerButton");
        // The chooser shows up only some frames after the click, so it is waited for, up to ten
        // seconds, before it is clicked.
        Session.RunUntil(() => GameObject.Find("ChooseTeamButton") != null, 10f);
        Session.Click("ChooseTeamButton");
    }

    // Clicks a placed legionnaire, its upgrade in the build panel and the confirm entry; returns the upgraded legionnaire
    static BaseBehaviour Upgrade(GameObject unit)
    {
        // The clicked unit gives way to its upgrade, so the slot is kept to find the new one as
        // its first child.
        Transform slot = unit.transform.parent;
        ClickEntry(unit, 0);
        return slot.GetChild(0).GetComponent<BaseBehaviour>();
    }

    // Clicks a placed legionnaire, then an entry of the build panel twice (choose, confirm): 0 upgrades, 5 sells
    static void ClickEntry(GameObject unit, int entry)
    {
        Session.ClickAt(unit.transform.position);
        GameObject icon = GameObject.FindWithTag("buildOverlay").transform.Find("Panel/Icons/" + entry).GetChild(0).gameObject;
        Session.PointerClick(icon);
        Session.PointerClick(icon);
    }

    // Sells an aura's owner as soon as a legionnaire placed beside it is in its range, before the aura's tick reaches it
    static void SellOnceInRange(BaseBehaviour owner, BaseBehaviour unit)
    {
        Assert.True(Session.RunUntil(() => owner.LegionnairesWithinRange.Contains(unit.gameObject), 2f));
        ClickEntry(owner.gameObject, 5);
    }

    static BaseBehaviour Place(int tier) => Session.PlaceLegionnaire(tier).GetComponent<BaseBehaviour>();

    static float Ratio(DamageType damage, BaseBehaviour target) => DamageRatios.calculate(damage, target.ArmorType);

    // Starts the given wave (its number less one, as the DebugScript's start wave sets it)
    static void StartWave(int wave)
    {
        // The button moves the wave on by one: StartWave(8) sets 7, and wave 8 starts.
        Session.Flow.WaveNumber = wave - 1;
        Session.Click("NextWaveBtn");
    }

    // The texts of the pop-ups (bounty, crit and heal numbers) shown in a frame, by colour
    static IEnumerable<(string text, Color color)> PopUps() =>
        GameObject.Find("RandomStuff").GetComponentsInChildren<TextMesh>().Select(t => (t.text, t.color));

    [Fact]
    public void OnHitCritCoupDeGraceStunAndShieldWall()
    {
        BaseBehaviour marksman = Upgrade(Session.PlaceLegionnaire(1));
        BaseBehaviour champion = Place(5);
        BaseBehaviour warlord = Upgrade(Session.PlaceLegionnaire(5));
        BaseBehaviour knight = Place(3);
        var stunned = new HashSet<BaseBehaviour>();
        var unstunned = new HashSet<BaseBehaviour>();
        var popUps = new HashSet<(string, Color)>();
        var knightHitpoints = new HashSet<float>();
        StartWave(8); // ten Trolls, Heavy armor

        var changes = Watch(new[] { knight }, () =>
        {
            // A troll counts as unstunned only when it is seen free after being seen frozen;
            // trolls already dead once are left out.
            foreach (BaseBehaviour troll in Minions().Where(b => !b.alreadyDiedOnce))
                if (troll.Froozen) stunned.Add(troll); else if (stunned.Contains(troll)) unstunned.Add(troll);
            popUps.UnionWith(PopUps());
            knightHitpoints.Add(knight.Hitpoint);
        });

        // Index 7 serves wave 8, as 5 and 11 serve waves 6 and 12 below; this troll is read only
        // for its armor and damage.
        BaseBehaviour aTroll = Session.Flow.transform.GetChild(0).GetComponent<MinionSpawner>().minions[7].GetComponent<BaseBehaviour>();
        // the marksman's crit doubles, the champion's coup de grace triples, each once (not squared): their red pop-ups
        float arrow = marksman.BaseDamage * Ratio(DamageType.Piercing, aTroll), blow = champion.BaseDamage;
        var trollLosses = changes.Where(c => c.unit != knight).Select(c => c.change).ToList();
        float sword = 20f * Ratio(DamageType.Normal, aTroll); // the knight's, three quarters of it behind his shield wall
        // Every troll loss must match one of the listed hits; 45 is the king's, the same figure
        // the bounce test below starts from.
        Assert.All(trollLosses, c => Assert.True(Hits(c, arrow, 2 * arrow, blow, 3 * blow, warlord.BaseDamage, warlord.BaseDamage / 2, sword, 0.75f * sword, 45f), "troll lost " + c));
        var critPopUps = popUps.Where(p => p.Item2.Equals(Color.red)).Select(p => p.Item1).ToList();
        // The pop-ups are matched as truncated whole numbers.
        Assert.Contains(((int)(2 * arrow)).ToString(), critPopUps);
        Assert.Contains(((int)(3 * blow)).ToString(), critPopUps);
        // each blow of the champion shortens his next wait by 5%
        double n = Math.Log(champion.bonusAttackSpeedMultiplier) / Math.Log(0.95);
        Assert.True(n >= 1 && Math.Abs(n - Math.Round(n)) < 1e-3, "multiplier " + champion.bonusAttackSpeedMultiplier);
        // the knight's shield wall, at half his hitpoints: back to half, half the damage taken, three quarters of his own
        float trollHit = aTroll.BaseDamage * Ratio(DamageType.Normal, knight);
        Assert.True(knight.MyBuffs.ShieldWall);
        // The hitpoints of every frame are kept, so the moment he stood at exactly half can be
        // found.
        Assert.Contains(knight.MaxHitpoint * 0.5f, knightHitpoints);
        Assert.Equal(0.5f, knight.DamageModifier);
        Assert.Equal(15f, knight.BaseDamage);
        Assert.Contains(changes, c => c.unit == knight && Hits(c.change, trollHit / 2));
        Assert.Single(changes.Where(c => c.unit == knight && !Hits(c.change, trollHit, trollHit / 2))); // the hit that set him to half
        // the warlord's stun freezes a troll, which walks again a second later
        Assert.NotEmpty(unstunned);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void HealsAndAurasStrengthenAndRestoreAllies()
    {
        BaseBehaviour captain = Upgrade(Session.PlaceLegionnaire(0));
        BaseBehaviour priest = Place(2);
        BaseBehaviour bishop = Upgrade(Session.PlaceLegionnaire(2));
        BaseBehaviour knight = Place(3);
        BaseBehaviour[] units = { captain, priest, bishop, knight };
        float[] attackSpeeds = units.Select(u => u.AttackSpeed).ToArray();
        var buffed = new HashSet<string>();
        var regens = new HashSet<float>();
        var popUps = new HashSet<(string, Color)>();
        Action look = () =>
        {
            for (int i = 0; i < units.Length; i++)
            {
                // 0.7 of the wait recorded before the test, that is 30% shorter.
                if (units[i].MyBuffs.ASBuffActive && Math.Abs(units[i].AttackSpeed - attackSpeeds[i] * 0.7f) < 1e-4) buffed.Add("AttackSpeed");
                // The slowed walk is 0.7 of 4, that is 2.8.
                if (units[i].MyBuffs.MSBuffActive && units[i].GetComponent<NavMeshAgent>() is NavMeshAgent agent && Math.Abs(agent.speed - 4f * 0.7f) < 1e-4) buffed.Add("MovementSpeed");
                regens.Add(units[i].HpReg);
            }
            popUps.UnionWith(PopUps());
        };
        // At the default step of 0.02 seconds this is 1000 frames, or 20 seconds.
        for (int i = 0; i < 20 / EngineLoop.StepSeconds; i++) { Session.Frame(); look(); }

        // the captain's leadership aura: a quarter of each one's base damage as bonus; the bishop's aura: 4 hitpoints a second
        Assert.All(units, u => Assert.Equal(u.BaseDamage * 0.25f, u.BonusDamage, 4));
        Assert.All(units, u => Assert.Equal(4f, u.HpReg));
        // the priest's buff: 30% shorter attack wait or slower walk of himself or an ally for a while
        Assert.NotEmpty(buffed);

        StartWave(8);
        Watch(units, look);

        // heals as green pop-ups: the priest's greater heal (30, then 4 a second for 3 seconds on top of the aura), the bishop's heal (40)
        var heals = popUps.Where(p => p.Item2.Equals(Color.green)).Select(p => p.Item1).ToList();
        Assert.Contains("30", heals);
        Assert.Contains("40", heals);
        // 8 a second is the bishop's aura of 4 plus the priest's greater heal of 4.
        Assert.Contains(8f, regens);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // An aura sold takes back only what it gave; a healer passes over a dead ally for a wounded living one
    [Fact]
    public void SoldAurasTakeBackWhatTheyGaveAndHealersPassOverTheDead()
    {
        BaseBehaviour captain = Upgrade(Session.PlaceLegionnaire(0));
        BaseBehaviour bishop = Upgrade(Session.PlaceLegionnaire(2));
        Session.Frames(3f);
        BaseBehaviour footman = Place(0);
        SellOnceInRange(captain, footman);
        SellOnceInRange(bishop, footman);
        // An aura sold before it gave anything must leave both at zero, not below.
        Assert.Equal((0f, 0f), (footman.BonusDamage, footman.HpReg));

        BaseBehaviour priest = Place(2);
        bishop = Upgrade(Session.PlaceLegionnaire(2));
        BaseBehaviour knight = Place(3), footman2 = Place(0);
        Session.Frames(3f);
        Session.Click("NextWaveBtn");
        GameObject goblin = Minions()[0].gameObject;
        // a legionnaire killed beside the healer just after it looked around, the knight wounded: the heals shown
        // until the healer looks again (and sees the dead no more)
        List<string> HealsBesideTheDead(BaseBehaviour healer, BaseBehaviour dying)
        {
            List<GameObject> seen = healer.LegionnairesWithinRange;
            // The healer replaces the list each time it looks, so a new reference marks a fresh
            // look.
            Session.RunUntil(() => healer.LegionnairesWithinRange != seen, 2f);
            // Pop-ups already on screen are noted so that only those coming after the blows are
            // counted.
            var shown = new HashSet<TextMesh>(GameObject.Find("RandomStuff").GetComponentsInChildren<TextMesh>());
            // 1000 Chaos kills the legionnaire outright, and 100 wounds the knight.
            dying.OnDamage(DamageType.Chaos, 1000f, goblin);
            knight.OnDamage(DamageType.Chaos, 100f, goblin);
            var heals = new List<string>();
            Session.RunUntil(() =>
            {
                // Add is false for a pop-up counted already, so each heal is taken once.
                heals.AddRange(GameObject.Find("RandomStuff").GetComponentsInChildren<TextMesh>().Where(t => shown.Add(t) && t.color.Equals(Color.green)).Select(t => t.text));
                return !healer.LegionnairesWithinRange.Contains(dying.gameObject);
            }, 2f);
            return heals;
        }
        // the bishop's heal of 40, then the priest's greater heal of 30 once his earlier heal has cooled down
        Assert.Contains("40", HealsBesideTheDead(bishop, footman));
        Session.Frames(5f);
        Assert.Contains("30", HealsBesideTheDead(priest, footman2));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void SummonsIllusionsMindControlAndSplits()
    {
        BaseBehaviour archmage = Upgrade(Session.PlaceLegionnaire(4));
        BaseBehaviour warlord = Upgrade(Session.PlaceLegionnaire(5));
        BaseBehaviour bishop = Upgrade(Session.PlaceLegionnaire(2));
        BaseBehaviour golem = Session.Flow.transform.GetChild(0).GetComponent<MinionSpawner>().minions[5].GetComponent<BaseBehaviour>();
        Transform grid = archmage.transform.parent.parent;
        var units = new Dictionary<BaseBehaviour, (string name, Transform parent, float max, float damage, string tag, bool illusions)>();
        var rocklings = new HashSet<BaseBehaviour>();
        // Gold is read every frame, so the difference on the frame a golem turns controlled is
        // that frame's gain alone.
        int gold = Session.Bank.Gold, goldForControl = 0;
        StartWave(6); // eight Golems, which split in two on death

        var changes = Watch(new BaseBehaviour[0], () =>
        {
            // A destroyed grid converts to false, as Unity objects do, and is then skipped.
            if (grid) foreach (Transform slot in grid) foreach (Transform unit in slot)
                {
                    BaseBehaviour u = unit.GetComponent<BaseBehaviour>();
                    if (u.name.StartsWith("Rockling")) rocklings.Add(u);
                    if (goldForControl == 0 && u.mindcontrolled) goldForControl = Session.Bank.Gold - gold;
                    // Overwritten every frame, so the values kept are the last ones seen for each
                    // unit.
                    units[u] = (u.name, slot, u.MaxHitpoint, u.BaseDamage, u.tag, u.GetComponent<Illusions>() != null);
                }
            gold = Session.Bank.Gold;
            rocklings.UnionWith(Minions().Where(m => m.name.StartsWith("Rockling")));
        });

        // the archmage's summon: a water elemental beside him, fighting on his side
        var elementals = units.Values.Where(u => u.name == "WaterElemental").ToList();
        Assert.NotEmpty(elementals);
        Assert.All(elementals, e => Assert.Same(units[archmage].parent, e.parent));
        Assert.Contains(changes, c => !rocklings.Contains(c.unit) && Hits(c.change, elementals[0].damage * Ratio(DamageType.Magic, golem)));
        // the warlord's illusion: half his hitpoints and damage, without the illusion ability
        var illusion = units.First(u => u.Value.name == "Warlord" && u.Key != warlord).Value;
        Assert.Equal(units[warlord].max / 2, illusion.max);
        Assert.Equal(units[warlord].damage / 2, illusion.damage);
        Assert.False(illusion.illusions);
        // the bishop's mind control: a golem on his side, half again as strong, its bounty paid; gone when the wave is over
        var controlled = units.Where(u => u.Value.name == "Golem").ToList();
        Assert.NotEmpty(controlled);
        Assert.All(controlled, c => Assert.Equal("Legionnaire", c.Value.tag));
        Assert.All(controlled, c => Assert.Same(units[bishop].parent, c.Value.parent));
        Assert.All(controlled, c => Assert.Equal(golem.MaxHitpoint * 1.5f, c.Value.max));
        Assert.Equal(golem.Price, goldForControl);
        // golems split into two rocklings each, counted among the minions left: the wave ends when the last of them dies
        Assert.Equal(0, rocklings.Count % 2);
        // At least one pair for each golem not taken over; more are allowed.
        Assert.True(rocklings.Count >= 2 * (8 - controlled.Count));
        Assert.Contains(changes, c => rocklings.Contains(c.unit));
        // Every minion ends killed or leaked: with 8 golems, 1 taken over and 14 rocklings, the
        // total is 21.
        Assert.Equal(8 - controlled.Count + rocklings.Count, Session.Flow.EnemiesKilled + Session.Flow.EnemiesLeaked);
        Assert.Equal(0, Session.Bank.MinionsLeft);
        Session.Frames(1.5f);
        Assert.Empty(Minions());
        // A destroyed unit compares equal to null through Unity's equality, so this checks that
        // each controlled golem is gone.
        Assert.All(controlled, c => Assert.True(c.Key == null));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AreaEffectsSplashStompRainOfFireSplitShotAndSmite()
    {
        BaseBehaviour archer = Place(1);
        BaseBehaviour mage = Place(4);
        BaseBehaviour archmage = Upgrade(Session.PlaceLegionnaire(4));
        BaseBehaviour paladin = Upgrade(Session.PlaceLegionnaire(3));
        BaseBehaviour[] units = { archer, mage, archmage, paladin };
        BaseBehaviour giant = Session.Flow.transform.GetChild(0).GetComponent<MinionSpawner>().minions[11].GetComponent<BaseBehaviour>();
        var arrows = new HashSet<ProjectileBehaviour>();
        var volleys = new List<int>();
        var stunned = new HashSet<BaseBehaviour>();
        StartWave(12); // eight Giants, which stomp

        var changes = Watch(units, () =>
        {
            // Add keeps out the arrows counted already, and the query is lazy, so it must be
            // enumerated only once, by Count.
            var shot = GameObject.Find("RandomStuff").GetComponentsInChildren<ProjectileBehaviour>().Where(p => p.Attacker == archer.gameObject && arrows.Add(p));
            volleys.Add(shot.Count());
            stunned.UnionWith(units.Where(u => u.Froozen && !u.alreadyDiedOnce));
        }, 120f);

        // per hit on a giant (Fortified): the mage's rain of fire (10 Magic a second), the archmage's splash (40% of his damage
        // around his target), besides the archer's, mage's, archmage's and his water elemental's own hits and the king's
        float magic = Ratio(DamageType.Magic, giant), rain = 10f * magic, splash = archmage.BaseDamage * 0.4f * magic;
        // and the paladin's smite (40 Magic every 6 seconds) and thorns (3 + 10% of a hit or a stomp back, Chaos)
        float smite = 40f * magic, thorns = 3f + 0.1f * giant.BaseDamage * Ratio(DamageType.Siege, paladin), stompThorns = 3f + 0.1f * 10f;
        var giantLosses = changes.Where(c => !units.Contains(c.unit)).Select(c => c.change).ToList();
        Assert.Contains(giantLosses, c => Math.Abs(c + rain) < 0.01f);
        Assert.Contains(giantLosses, c => Math.Abs(c + splash) < 0.01f);
        Assert.Contains(giantLosses, c => Math.Abs(c + smite) < 0.01f);
        Assert.All(giantLosses, c => Assert.True(Hits(c, archer.BaseDamage * Ratio(DamageType.Piercing, giant), mage.BaseDamage * magic,
            archmage.BaseDamage * magic, 18f * magic, splash, rain, paladin.BaseDamage * Ratio(DamageType.Normal, giant), smite, thorns, stompThorns, 45f), "giant lost " + c));
        // the archer's split shot: two more arrows at the next minions in range with each shot
        Assert.Equal(3, volleys.Max());
        // a giant's stomp: 10 Chaos damage to the legionnaires around it, frozen for a while
        Assert.Contains(changes, c => units.Contains(c.unit) && Hits(c.change, 10f));
        // A legionnaire's loss is only a giant's Siege hit, scaled by his armor, or a stomp.
        Assert.All(changes.Where(c => units.Contains(c.unit)), c => Assert.True(Hits(c.change, giant.BaseDamage * Ratio(DamageType.Siege, c.unit), 10f), "lost " + c.change));
        Assert.NotEmpty(stunned);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // The king's four spells, each bought with 150 ore in a game of its own; the goblins of the first wave walk up to him
    [Fact]
    public void KingSpellsThornsBounceHealAndConeOfFire()
    {
        // Each spell gets a fresh game, so their effects never mix.
        float[] Leak(string spell, params float[] hits)
        {
            EngineLoop.Reset();
            Session.Start();
            Session.PlayOffline();
            Session.StartSinglePlayerHuman();
            Session.Bank.AddWood(100);
            Session.Click(spell + "Button");
            Assert.Equal(30, Session.Bank.Wood);
            Session.Click("NextWaveBtn");
            float[] losses = Watch(new BaseBehaviour[0]).Select(c => c.change).ToArray();
            // Every goblin loss must be one of the spell's hits or the king's own 45.
            Assert.All(losses, c => Assert.True(Hits(c, hits.Append(45f).ToArray()), spell + ": goblin lost " + c));
            Assert.Empty(EngineLoop.Exceptions);
            return losses;
        }
        // A goblin hits for 6 Normal, scaled by the king's Hero armor.
        float goblinHit = 6f * DamageRatios.calculate(DamageType.Normal, ArmorType.Hero);

        // thorns: 5 + 2% of the damage the king takes, back to the goblin that hit him (Chaos)
        float thorns = 5f + 0.02f * goblinHit;
        Assert.Contains(Leak("Thorns", thorns), c => Hits(c, thorns));
        Assert.Equal("Thorns", Session.King.abilityName);
        // bounce: the king's attack jumps on to three more goblins, 30% weaker each time
        float[] bounces = { 45f * 0.7f, 45f * 0.7f * 0.7f, 45f * 0.7f * 0.7f * 0.7f };
        float[] bounceLosses = Leak("Bounce", bounces);
        Assert.All(bounces, b => Assert.Contains(bounceLosses, c => Hits(c, b)));
        // cone of fire: 60 Magic damage to the goblins in front of him
        float cone = 60f * DamageRatios.calculate(DamageType.Magic, ArmorType.Light);
        Assert.Contains(Leak("ConeOfFire", cone), c => Hits(c, cone));
        // heal: once he is below a quarter of his hitpoints, back to full
        Leak("Heal");
        BaseBehaviour king = Session.King;
        // 0.2 is below the quarter at which the heal is meant to start.
        king.Hitpoint = king.MaxHitpoint * 0.2f; // as earlier leaks would have worn him down
        Session.Frames(1.5f);
        Assert.Equal(king.MaxHitpoint, king.Hitpoint);
        Assert.True(king.transform.GetChild(0).gameObject.activeSelf, "the heal effect");
    }

    // Undead and nature legionnaires, their teams chosen with the team buttons the server's ownership unlocks
    [Fact]
    public void OwnedTeamsLifestealSummonOnHitAndNecromancy()
    {
        LogInOwningAndChooseTeam("undead", "nature");
        Assert.False(GameObject.Find("UndeadButton").transform.Find("Lock").gameObject.activeSelf);
        // The Orc team is not owned here, and clicking its button throws.
        Assert.Throws<InvalidOperationException>(() => Session.Click("OrcButton"));
        Session.Click("UndeadButton");
        Session.Click("StartGameButton");
        Session.Frames(0.5f);
        Session.Bank.AddGold(3000);
        BaseBehaviour abomination = Upgrade(Session.PlaceLegionnaire(0));
        BaseBehaviour acolyte = Place(2);
        Session.Bank.AddWood(200);
        Session.Click("SettingsButton");
        Session.Click("TeamSelectButton");
        Session.Click("NatureButton");
        Assert.Equal("Nature", Session.Flow.currentTeam);
        // the archdruid's healing aura, sold before it reached the sprite placed beside it, takes nothing from the sprite
        BaseBehaviour archdruid = Upgrade(Session.PlaceLegionnaire(2));
        Session.Frames(3f);
        BaseBehaviour sprite = Place(1);
        SellOnceInRange(archdruid, sprite);
        Assert.Equal(0f, sprite.HpReg);
        Transform grid = sprite.transform.parent.parent;
        var dead = new Dictionary<GameObject, (Vector3 at, int frame)>();
        var units = new Dictionary<BaseBehaviour, (string name, Vector3 at, int frame, Transform parent, float max, float damage, Vector3 scale)>();
        StartWave(8); // ten Trolls

        int frame = 0;
        var changes = Watch(new[] { abomination }, () =>
        {
            frame++;
            // Each dead legionnaire is kept with the place and frame where it was first seen.
            foreach (GameObject d in Session.Flow.DeadLegionnaires) if (!dead.ContainsKey(d)) dead[d] = (d.transform.position, frame);
            foreach (Transform slot in grid) foreach (Transform unit in slot)
                {
                    BaseBehaviour u = unit.GetComponent<BaseBehaviour>();
                    if (!units.ContainsKey(u)) units[u] = (u.name, u.transform.position, frame, slot, u.MaxHitpoint, u.BaseDamage, u.transform.localScale);
                }
        });

        // the abomination's lifesteal: a fifth of its damage back with each hit
        float heal = (abomination.BaseDamage + abomination.BonusDamage) * 0.2f;
        Assert.Contains(changes, c => c.unit == abomination && Math.Abs(c.change - heal) < 0.01f);
        // the sprite's saplings beside it, with half a sapling's 120 hitpoints and 8 damage
        var saplings = units.Values.Where(u => u.name == "TreantSapling").ToList();
        Assert.NotEmpty(saplings);
        Assert.All(saplings, s => Assert.Equal((sprite.transform.parent, 60f, 4f, sprite.transform.localScale), (s.parent, s.max, s.damage, s.scale)));
        // the acolyte's necromancy: a risen skeleton 5 back from a legionnaire dead before it, on the acolyte's slot
        var raised = units.Values.Where(u => u.name == "RisenSkeleton").ToList();
        Assert.NotEmpty(raised);
        Assert.All(raised, r => Assert.Same(acolyte.transform.parent, r.parent));
        // 5 back along z, from a death recorded in an earlier frame.
        Assert.All(raised, r => Assert.Contains(dead.Values, d => d.frame < r.frame && d.at + new Vector3(0, 0, -5) == r.at));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // The banshee's attack speed buffs, a chance on each hit, often overlap: when they are over, her attack speed is back
    [Fact]
    public void OverlappingAttackSpeedBuffsEndWithTheAttackSpeedBack()
    {
        LogInOwningAndChooseTeam("undead");
        Session.Click("UndeadButton");
        Session.Click("StartGameButton");
        Session.Frames(0.5f);
        Session.Bank.AddGold(500);
        BaseBehaviour banshee = Upgrade(Session.PlaceLegionnaire(3));
        float attackSpeed = banshee.AttackSpeed;
        var attackSpeeds = new HashSet<(bool, float)>();
        Session.Click("NextWaveBtn");
        Watch(new BaseBehaviour[0], () => attackSpeeds.Add((banshee.MyBuffs.ASBuffActive, banshee.AttackSpeed)));
        // Exactly these two pairs: halved while any buff runs, never lower when buffs overlap, and
        // back in full once none does.
        Assert.Equal(new[] { (false, attackSpeed), (true, attackSpeed * 0.5f) }, attackSpeeds.OrderBy(a => a.Item1));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
