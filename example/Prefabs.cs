/*
 * Builds, once per run, a tree of inactive template objects: each team's legionnaires and their
 * upgrades, the summoned units, the thirty wave minions and the twelve sends, plus the UI, effect
 * and network pieces that other code reads through the public static fields. Each unit is parsed
 * from a whitespace-separated text line and passed to Unit, which gives every unit the same
 * collider, navigation agent, health bar and BaseBehaviour stats. Ability then attaches scripts by
 * type name and sets their fields by reflection. Named must hold a prefab before any ability that
 * refers to it with @ is parsed, so effects and summons are built before the teams and waves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Scenes;

// The game's prefabs, kept under an inactive root as Unity keeps prefabs out of the scene.
// Their data (unit stats, waves, sends) is input of this example: the prefab files are not part of the game's code.
public static class Prefabs
{
    public static GameObject Root;
    /// <summary>
    /// HumanTeam to UndeadTeam and SpecOps hold the base legionnaires; Upgrades holds every
    /// upgraded form of all teams under one parent; Waves holds one minion per wave and Sends one
    /// per minion kind.
    /// </summary>
    public static Transform HumanTeam, OrcTeam, NatureTeam, UndeadTeam, SpecOps, Upgrades, Sends, Waves;
    public static GameObject Worker, Projectile, BountyText, FriendEntry, NetworkManager, AccountDetails;
    public static GameObject Empty, Confirm, Sell, Effect;
    /// <summary>
    /// WaveMinions[w] is the minion of wave w and WaveAmounts[w] is how many of it spawn; both have
    /// one entry per Amounts entry, and the last entry is the single boss.
    /// </summary>
    public static GameObject[] WaveMinions;
    public static int[] WaveAmounts;

    // One line per legionnaire, tiers 0 to 5 of each team:
    // name price hitpoints damage range attackSpeed damageType armorType | upgrade name, abilities of the upgrade | abilities of the legionnaire
    // (an ability: Type:field=value,...; a list value: a/b; @name: the summon prefab or @SpellEffect)
    static readonly string[][] Teams = {
        new[] { // Human
            "Footman     50  300  16  8 1.0 Normal   Heavy    | Captain   DamageBlock:blockValue=4,blockPercentage=0.2,procChance=0.3 LeadershipAura:auramodifier=0.25 CommandAura",
            "Archer      70  160  14 25 1.2 Piercing Medium   | Marksman  Crit:critChance=0.2,damageMultiplier=2 | SplitShot:splitTargets=2",
            "Priest      90  170  12 22 1.4 Magic    Light    | Bishop    Heal:healAmount=40,cooldown=6 SuperiorHealingAura:healPerSecond=4 MindControl:cooldown=20,hpXIncrease=1.5,damageXIncrease=1.5,sizeXIncrease=1.2"
                + " | GreaterHeal:healAmount=30,cooldown=5,hotDuration=3,hotHeal=4 BuffRandomUnit:procChance=0.5,stats=AttackSpeed/MovementSpeed,amount=0.3/0.3,duration=5,cooldown=8",
            "Knight     120  420  20  8 1.1 Normal   Heavy    | Paladin   Thorns:returnPercentage=0.1,returnValue=3 Smite:damage=40,cooldown=6 | ShieldWall:threshold=0.5,damageReduction=0.5,reducedAttackDamage=0.25",
            "Mage       150  240  30 24 1.6 Magic    Light    | Archmage  Splash:aoePercentage=0.4,aoeRange=6 Summon:summonObject=@WaterElemental,cooldown=10,castTime=1"
                + " | RainOfFire:damagePerSecond=10,duration=3,aoeRange=6,cooldown=8",
            "Champion   200  700  36  9 1.0 Chaos    Hero     | Warlord   Stun:stunDuration=1,stunChance=0.2 Illusions:chanceOnHit=0.25,healtpointPercentage=0.5,damagePercentage=0.5"
                + " | Coupdegrace:critChance=0.2,attackSpeedMultiplier=0.05,damageMultiplier=3" },
        new[] { // Orc
            "Grunt       55  260  12  8 1.1 Normal   Medium   | Berserker ChanceOnHitAttackspeed:chanceOnHit=0.2,attackspeedMultiplier=0.5,buffDuration=4",
            "Spearman    75  180  15 24 1.3 Piercing Medium   | Headhunter DoubleStrike:procChance=0.2,strikeCount=3",
            "Shaman      95  190  13 22 1.4 Magic    Light    | Farseer   HealingAura:healPerSecond=3",
            "Raider     125  400  22  8 1.2 Normal   Heavy    | Wolfrider Lifesteal:lifestealPercentage=0.2",
            "Warlock    160  250  31 23 1.6 Magic    Light    | Necrolyte DamageOverTime:duration=3,damagePerTick=4,poison=true",
            "Tauren     210  760  38  9 1.2 Siege    Fortified | Chieftain Stun:stunDuration=1,stunChance=0.2" },
        new[] { // Nature
            "Treant      50  240  10  8 1.0 Normal   Fortified | Ent      Thorns:returnPercentage=0.1,returnValue=2",
            "Sprite      70  150  14 24 1.1 Magic    Light    | Fairy     Crit:critChance=0.15,damageMultiplier=2"
                + " | ChanceOnHitSummon:unitToSummon=@TreantSapling,chanceOnHit=0.2,healtpointPercentage=0.5,damagePercentage=0.5",
            "Druid       95  180  13 22 1.4 Magic    Medium   | Archdruid HealingAura:healPerSecond=3",
            "Bear       125  450  21  8 1.2 Normal   Heavy    | Ursa      Lifesteal:lifestealPercentage=0.15",
            "Hydra      160  300  28 23 1.5 Piercing Medium   | Wyrm      Splash:aoePercentage=0.3,aoeRange=6",
            "Ancient    210  800  34  9 1.1 Siege    Fortified | Elder    DamageBlock:blockValue=8,blockPercentage=0.3,procChance=0.3" },
        new[] { // Undead
            "Ghoul       50  200  13  8 0.9 Normal   Light    | Abomination Lifesteal:lifestealPercentage=0.2",
            "Skeleton    70  160  15 24 1.2 Piercing Medium   | Ranger    Crit:critChance=0.2,damageMultiplier=1.8",
            "Acolyte     90  170  12 22 1.4 Magic    Light    | Cultist   DamageOverTime:duration=3,damagePerTick=3,bleed=true"
                + " | Necromancy:summonObject=@RisenSkeleton,cooldown=8,castTime=1",
            "Wraith     120  380  22  8 1.1 Chaos    Medium   | Banshee   ChanceOnHitAttackspeed:chanceOnHit=0.2,attackspeedMultiplier=0.5,buffDuration=4",
            "Lich       160  260  30 24 1.6 Magic    Light    | Archlich  Splash:aoePercentage=0.4,aoeRange=6",
            "Dreadlord  210  720  37  9 1.0 Chaos    Hero     | Nightlord DoubleStrike:procChance=0.25,strikeCount=3" },
    };
    static readonly string SpecOpsUnit = "Commando   180  520  30  9 0.9 Chaos    Hero     | Colonel   Crit:critChance=0.25,damageMultiplier=2.5";

    // Minions: name hitpoints damage range attackSpeed damageType armorType bounty | send: ore cost, income
    static readonly string[] Minions = {
        "Goblin    60   6  6 1.0 Normal   Light      3 | 20 2",
        "Wolf      80   7  6 0.9 Normal   Medium     3 | 30 3",
        "Bandit    90   8 20 1.2 Piercing Light      4 | 40 4",
        "Boar     130   9  6 1.1 Normal   Heavy      4 | 50 5",
        "Harpy    100  10 20 1.2 Piercing Unarmored  5 | 60 6",
        "Golem    200  11  6 1.4 Siege    Fortified  5 | 70 7",
        "Imp      120  12 18 1.1 Magic    Light      6 | 80 8",
        "Troll    220  14  6 1.2 Normal   Heavy      6 | 90 9",
        "Wisp     150  15 18 1.0 Magic    Unarmored  7 | 100 10",
        "Ogre     300  17  6 1.3 Siege    Medium     7 | 110 11",
        "Drake    260  19 18 1.2 Chaos    Medium     8 | 120 12",
        "Giant    420  22  6 1.5 Siege    Fortified  9 | 130 13",
    };
    // Abilities of a kind of wave minion (not of the boss or the sends)
    static readonly Dictionary<string, string> MinionAbilities = new Dictionary<string, string> {
        { "Golem", "SplitOnDeath:splitInto=@Rockling,amountOfSpawns=2" },
        { "Giant", "Stomp:stompDuration=1.5,chanceToStomp=0.3,stompRadius=8,stompDamage=10,stunAnimation=@SpellEffect" },
    };
    // Units that abilities summon or split into: legionnaires, and the minion a Golem splits into
    static readonly string[] SummonUnits = {
        "WaterElemental 300 18 20 1.3 Magic  Light",
        "RisenSkeleton  150 12  8 1.1 Normal Medium",
        "TreantSapling  120  8  8 1.0 Normal Fortified",
    };
    static readonly string Rockling = "Rockling  50  5  6 1.0 Normal Fortified 1";
    /// <summary>
    /// Prefabs that an ability field can name with @: SpellEffect, the summon units and Rockling,
    /// all filled in Build before any unit with abilities is made.
    /// </summary>
    static readonly Dictionary<string, GameObject> Named = new Dictionary<string, GameObject>();

    // Minions per wave; wave w spawns minion kind w % 12, stronger every round of twelve; the last wave is a single boss
    static readonly int[] Amounts = { 8, 8, 10, 10, 10, 8, 10, 10, 12, 8, 10, 8, 10, 10, 12, 12, 12, 10, 12, 12, 14, 10, 12, 10, 12, 12, 14, 14, 14, 1 };

    public static void Build()
    {
        // Unity's bool test on an object is false when it is null or destroyed; since Root
        // survives scene loads, later calls keep the first build.
        if (Root) return;
        Root = new GameObject("Prefabs");
        // Children of an inactive root are inactive in the hierarchy, so these templates neither
        // show nor run their scripts until they are copied out.
        Root.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(Root);
        Transform misc = Go("Misc", Root.transform).transform;

        Empty = Go("EmptySprite", misc);
        Img(Empty, "EmptySprite");
        Confirm = Go("Confirm", misc);
        Img(Confirm, "Confirm");
        Sell = Go("Sell", misc);
        Img(Sell, "Sell");
        Effect = Go("SpellEffect", misc);

        Projectile = Go("Arrow", misc);
        var projectile = Projectile.AddComponent<ProjectileBehaviour>();
        Set(projectile, ("projectileFPS", 30f), ("fadeTime", 0f));

        BountyText = Go("BountyText", misc);
        BountyText.AddComponent<BountyTextScript>();
        Go("Text", BountyText.transform).AddComponent<TextMesh>();

        Worker = Go("Worker", misc);
        Set(Worker.AddComponent<WorkerBehaviour>(), "timeBetweenMineralTicks", 5);

        FriendEntry = Ui("FriendEntry", misc);
        Img(FriendEntry, "FriendEntry");
        FriendEntry.AddComponent<Button>();
        Txt("Name", FriendEntry.transform);
        Txt("Status", FriendEntry.transform);

        NetworkManager = Go("NetworkManager", misc);
        NetworkManager.AddComponent<NetworkScript>();
        NetworkManager.AddComponent<DataGatherer>();
        NetworkManager.AddComponent<GameSparksRTUnity>();

        AccountDetails = Go("AccountDetails", misc);
        AccountDetails.AddComponent<global::AccountDetails>();

        // These entries come before the teams and waves because Value looks up @names here, such
        // as @WaterElemental for the Archmage or @Rockling for Golem waves.
        Named["SpellEffect"] = Effect;
        Transform summons = Go("Summons", Root.transform).transform;
        foreach (string line in SummonUnits)
        {
            string[] u = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The fields are name, hitpoints, damage, range, attack speed, damage type and armor
            // type; summons are tagged Legionnaire with price 0 and get no upgrade.
            Named[u[0]] = Unit(u[0], "Legionnaire", 0, F(u[1]), F(u[2]), int.Parse(u[3]), F(u[4]), u[5], u[6], summons);
        }
        // Scale 1 keeps its stats as written, with a bounty of 1.
        Named["Rockling"] = Minion("Rockling", Rockling.Split(' ', StringSplitOptions.RemoveEmptyEntries), 1f, summons);

        Upgrades = Go("Upgrades", Root.transform).transform;
        Transform[] teams = new Transform[4];
        string[] teamNames = { "HumanTeam", "OrcTeam", "NatureTeam", "UndeadTeam" };
        // Each team line yields its base unit under the team's parent and its upgrade under
        // Upgrades.
        for (int t = 0; t < 4; t++)
        {
            teams[t] = Go(teamNames[t], Root.transform).transform;
            foreach (string line in Teams[t]) Legionnaire(line, teams[t]);
        }
        HumanTeam = teams[0]; OrcTeam = teams[1]; NatureTeam = teams[2]; UndeadTeam = teams[3];
        SpecOps = Go("SpecOps", Root.transform).transform;
        // SpecOps holds the single Commando, whose Colonel upgrade joins the shared Upgrades
        // parent.
        Legionnaire(SpecOpsUnit, SpecOps);

        Waves = Go("Waves", Root.transform).transform;
        Sends = Go("Sends", Root.transform).transform;
        WaveAmounts = Amounts;
        WaveMinions = new GameObject[Amounts.Length];
        // Index w / 12 picks the prefix: waves 0 to 11 get none, 12 to 23 get Elite and 24 to 29
        // get Ancient.
        string[] rounds = { "", "Elite ", "Ancient " };
        for (int w = 0; w < Amounts.Length; w++)
        {
            string[] m = Minions[w % Minions.Length].Split('|')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Scale rises by 0.25 per wave. Wave 13 (kind 1, Wolf) gets 4.25, so Minion gives it
            // 80 × 4.25 = 340 hitpoints, damage 7 × (1 + 3.25 / 2) = 18.375 and bounty 3 +
            // (int)6.5 = 9.
            float scale = 1f + 0.25f * w;
            // The boss is wave 29, whose row is Golem (29 % 12 = 5). Its scale is 8.25 × 40 = 330,
            // giving 200 × 330 = 66000 hitpoints, damage 11 × 165.5 = 1820.5 and bounty 5 + 658 =
            // 663.
            bool boss = w == Amounts.Length - 1;
            string name = boss ? "Dragon King" : rounds[w / Minions.Length] + m[0];
            WaveMinions[w] = Minion(name, m, boss ? 40f * scale : scale, Waves);
            // The boss branch skips MinionAbilities, so the boss does not split into Rocklings
            // even though its row is Golem.
            if (boss) Set(WaveMinions[w].GetComponent<BaseBehaviour>(), "boss", true);
            else if (MinionAbilities.TryGetValue(m[0], out string ability)) Ability(WaveMinions[w], ability);
        }
        foreach (string line in Minions)
        {
            // The text before '|' holds the minion fields; after it come the send's ore cost and
            // income.
            string[] m = line.Split('|')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string[] send = line.Split('|')[1].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Sends take scale 1.5, so a Goblin send has 90 hitpoints, damage 6 × 1.25 = 7.5 and
            // bounty 3 + 1 = 4. The "Send " prefix is the name MatchSession looks for among the
            // living minions, as in "Send Wolf".
            GameObject go = Minion("Send " + m[0], m, 1.5f, Sends);
            Set(go.AddComponent<SendSpecs>(), ("woodCost", send[0]), ("income", send[1]));
        }
    }

    // A legionnaire of a team and the one it upgrades into
    static GameObject Legionnaire(string line, Transform team)
    {
        // parts[0] holds the base stats, parts[1] the upgrade name and its abilities, and the
        // optional parts[2] the base unit's own abilities. The Footman line has no parts[2], so
        // all of its abilities go to Captain.
        string[] parts = line.Split('|');
        string[] f = parts[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string[] up = parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int price = int.Parse(f[1]);
        float hp = F(f[2]), damage = F(f[3]);
        int range = int.Parse(f[4]);
        // The upgrade costs (int)(price × 1.5) and has 1.6 times the hitpoints and damage, with
        // the same range, speed and types: Footman's 50/300/16 becomes Captain's 75/480/25.6.
        GameObject upgrade = Unit(up[0], "Legionnaire", (int)(price * 1.5f), hp * 1.6f, damage * 1.6f, range, F(f[5]), f[6], f[7], Upgrades);
        // The upgrade is built first because the base unit's UpgradesScript list refers to it; the
        // upgrade itself gets only the sell sprite and no further upgrade.
        Set(upgrade.AddComponent<UpgradesScript>(), "sell", Sell);
        for (int i = 1; i < up.Length; i++) Ability(upgrade, up[i]);
        GameObject unit = Unit(f[0], "Legionnaire", price, hp, damage, range, F(f[5]), f[6], f[7], team);
        Set(unit.AddComponent<UpgradesScript>(), ("list", new List<GameObject> { upgrade }), ("sell", Sell));
        if (parts.Length > 2)
            foreach (string ability in parts[2].Split(' ', StringSplitOptions.RemoveEmptyEntries)) Ability(unit, ability);
        return unit;
    }

    // A minion: name hitpoints damage range attackSpeed damageType armorType bounty
    static GameObject Minion(string name, string[] m, float scale, Transform parent) =>
        Unit(name, "Minion", int.Parse(m[7]) + (int)(2 * (scale - 1)), F(m[1]) * scale, F(m[2]) * (1 + (scale - 1) / 2), int.Parse(m[3]), F(m[4]), m[5], m[6], parent);

    /// <summary>
    /// Creates the object with its name and tag under the given parent, then adds the unit
    /// components.
    /// </summary>
    static GameObject Unit(string name, string tag, int price, float hp, float damage, int range, float attackSpeed, string damageType, string armorType, Transform parent) =>
        Unit(Go(name, parent, tag), price, hp, damage, range, attackSpeed, damageType, armorType);

    // The components of a unit (legionnaire, minion or the king) with its stats
    public static GameObject Unit(GameObject go, int price, float hp, float damage, int range, float attackSpeed, string damageType, string armorType)
    {
        // The tag and name must be set before this call because they choose the collider, the
        // aggro range and the waypoint; an object named "King" gets a sphere of radius 3.
        string tag = go.tag;
        Img(go, go.name);
        go.AddComponent<Animator>();
        if (tag == "Legionnaire" && go.name != "King") go.AddComponent<BoxCollider>().size = new Vector3(2f, 4f, 2f);
        else go.AddComponent<SphereCollider>().radius = go.name == "King" ? 3f : 1f;
        NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
        agent.speed = 4f;
        agent.radius = 0.5f;
        go.AddComponent<NavMeshObstacle>().enabled = false;
        GameObject bar = Ui("Healthbar", go.transform);
        RectTransform fill = Ui("Health", bar.transform).GetComponent<RectTransform>();
        fill.sizeDelta = new Vector2(100f, 10f);

        // Legionnaires look for targets within 30 and minions within 20; every unit shares the
        // single projectile and bounty text templates.
        Set(go.AddComponent<BaseBehaviour>(), ("maxHitPoint", hp), ("hitpoint", hp), ("baseDamage", damage), ("attackRange", range),
            ("attackSpeed", attackSpeed), ("damagetype", damageType), ("armortype", armorType), ("price", price),
            ("aggroRange", tag == "Legionnaire" ? 30 : 20), ("healthBar", fill), ("bountyText", BountyText), ("projectile", Projectile),
            ("projectileSpeed", 40f), ("projectileYOffset", 2f));
        // where a minion walks while no legionnaire is in range
        if (tag == "Minion") Set(go.GetComponent<BaseBehaviour>(), "nextWayPoint", KingPosition);
        return go;
    }

    // Adds an ability script with its inspector values: "Type:field=value,field=value"
    static void Ability(GameObject unit, string spec)
    {
        string[] parts = spec.Split(':');
        // The type is looked up by its plain name in BaseBehaviour's assembly, so each class name
        // in the ability text must match a type there.
        Type type = typeof(BaseBehaviour).Assembly.GetType(parts[0]);
        Component ability = AddComponent(unit, type);
        // Every ability gets the spell effect as its target and cast effects first, before the
        // fields from the text are applied.
        Set(ability, ("targetEffect", Effect), ("castEffect", Effect));
        // A spec without ':', such as CommandAura, adds the script with only these effects set.
        if (parts.Length > 1)
            foreach (string pair in parts[1].Split(','))
            {
                string[] kv = pair.Split('=');
                Set(ability, kv[0], Value(ability, kv[0], kv[1]));
            }
        // Stun also gets stunAnimation here, while Giant's Stomp names its own in the text as
        // @SpellEffect.
        if (type == typeof(Stun)) Set(ability, "stunAnimation", Effect);
    }

    // An inspector value: a prefab (@name), a list (a/b) or a plain value
    static object Value(Component ability, string field, string value)
    {
        // An @name must already be in Named, or the dictionary lookup throws.
        if (value.StartsWith("@")) return Named[value.Substring(1)];
        Type type = null;
        // Walks from the ability's class up through its base classes, checking public and
        // non-public instance fields, to find the declared type of the field.
        for (Type t = ability.GetType(); type == null && t != null; t = t.BaseType)
            type = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)?.FieldType;
        // When the field is declared as string[], stats=AttackSpeed/MovementSpeed becomes an array
        // of two strings; when it is float[], amount=0.3/0.3 becomes two floats.
        if (type == typeof(string[])) return value.Split('/');
        if (type == typeof(float[])) return Array.ConvertAll(value.Split('/'), F);
        // Any other field gets the text exactly as written in the line.
        return value;
    }

    /// <summary>
    /// Invariant culture parses "1.5" with a dot as the decimal point, whatever the machine's
    /// locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
}
