/*
 * Drives one combat unit, either a minion or a legionnaire as chosen by its tag, through its whole
 * life. Start finds the shared scene objects, reads which effect components sit on the same
 * object, and launches looping coroutines. Scan coroutines refill the in-range lists and pick the
 * closest enemy with getClosest, which also refreshes the distance fields. The walking loop steers
 * the NavMeshAgent from those fields, while fighting uses the same distances to decide when to
 * attack and switches the unit between agent and obstacle. Each attack runs applyDamage, which
 * either calls OnDamage on the target directly or fires a projectile set up with the same damage.
 * OnDamage scales and applies damage and calls OnDeath once hit-points reach zero, which pays
 * bounty, updates the shared game flow and tears the unit down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class BaseBehaviour : MonoBehaviour
{
    #region public variables

    private Collider closestLegionnaireCollider = new Collider();
    //Stats
    [SerializeField]
    protected float hitpoint = 10.0f;
    [SerializeField]
    protected float maxHitPoint = 10.0f;
    protected float bonusDamage;
    /// <summary>
    /// This class reads it only for legionnaires: with this false and no global aggro, walking
    /// stops their walk animation.
    /// </summary>
    [NonSerialized]
    public bool shouldWalk = true;
    private Animator ownAnimator;
    [SerializeField]
    protected ArmorType armortype;
    [SerializeField]
    protected DamageType damagetype;
    [SerializeField][Tooltip("Damage per attack")]
    protected float baseDamage = 1.0f;
    /// <summary>
    /// Compared against the distance to the closest enemy in fighting, and also splits attacks in
    /// applyDamage: below 10 the hit lands directly as melee, at 10 or more a projectile is used
    /// (or a bounce attack for legionnaires). For example, a range of 12 with an enemy 11 units
    /// away fires a projectile.
    /// </summary>
    [SerializeField][Tooltip("Attack range in coordinate units")]
    protected int attackRange = 1;
    [SerializeField][Tooltip("Time between attacks in seconds")]
    protected float attackSpeed = 1.0f;
    [SerializeField]
    protected float hpReg;
    [SerializeField]
    protected int price;
    public RectTransform healthBar;
    public bool boss;
    /// <summary>
    /// Multiplies the wait between attacks in fighting, so values below 1 mean faster attacks;
    /// AttackSpeed 2.0 with multiplier 0.5 gives one attack per second. InitiateBaseValues resets
    /// it to 1.
    /// </summary>
    [NonSerialized]
    public float bonusAttackSpeedMultiplier = 1.0f;
    [NonSerialized]
    public bool mindcontrolled;
    //Buff
    protected Buffs myBuffs = new Buffs();
    protected float damageModifier = 1.0f;
    [NonSerialized]
    public float time;
    /// <summary>
    /// Radius of every OverlapSphere scan, for enemies and allies alike, so it bounds which units
    /// can become the closest target.
    /// </summary>
    public int aggroRange;
    /// <summary>
    /// True while freeze has swapped the agent for the obstacle; fighting checks it so freeze and
    /// unfreeze run only when the attack state changes.
    /// </summary>
    bool navmeshActive;

    //projectileSettings
    public GameObject projectile;
    private ProjectileBehaviour projectileScript;
    [SerializeField]
    protected float projectileSpeed = 10.0f;
    [SerializeField]
    protected float projectileXOffset;
    [SerializeField]
    protected float projectileYOffset;
    [SerializeField]
    protected float projectileZOffset;

    //Abilitysettings
    [SerializeField]
    public string abilityName = string.Empty;
    [SerializeField]
    public Sprite abilityImage;
    [SerializeField, Multiline]
    public string abilityTooltip = string.Empty;
    /// <summary>
    /// While true, fighting skips its range checks and starts no attacks; OnDamage sets it when the
    /// unit dies.
    /// </summary>
    protected bool froozen = false;
    public bool auraInitiated;
    protected int waveBuilt;

    private ClickHandler click;
    private GameFlowScript gameFlowScript;
    NavMeshAgent ownAgent;

    GameObject king;
    Collider ownCollider;

    //scripts on same objects
    private Splash splashScript;
    private DamageOverTime damageOverTimeScript;
    private SplitShot splitShotScript;
    private Stun stunScript;
    private Stomp stompScript;
    private DamageBlock damageBlockScript;
    private Crit critScript;
    private ChanceOnHitAttackspeed chanceOnHitAS;
    private DoubleStrike doubleStrikeScript;
    private Coupdegrace coupdegraceScript;
    private Illusions illusionScript;
    [NonSerialized]
    public ChanceOnHitSummon chanceOnHitSummon;
    private Lifesteal lifestealScript;
    private Thorns thornsScript;
    private ShieldWall shieldWallScript;
    private NavMeshObstacle navmeshobstacle;
    private Rigidbody ourRigidbody;
    protected DamageBlock blockDamage;
    private BounceAttack bounceAttackScript;
    private SplitOnDeath splitOnDeathScript;
    protected BounceAttack bounce;
    protected DamageOverTime doT;
    [NonSerialized]
    public LegionnaireList buildOverlay;

    [SerializeField]
    public GameObject bountyText;
    private ResourceHandler bank;
    private float ratio;
    private float calibratedDamage;

    [NonSerialized]
    public int wayPointNumber = 0;
    /// <summary>
    /// Destination for a minion whenever no legionnaire is within aggroRange.
    /// </summary>
    public Vector3 nextWayPoint;
    /// <summary>
    /// Guards OnDeath so it runs once even if more damage arrives afterwards; look also stops
    /// turning toward a target that has this set.
    /// </summary>
    [NonSerialized]
    public bool alreadyDiedOnce = false;
    public bool startDone = false;
    MindControl mindControlScript;

    //Lifesteal
    protected Splash splash = new Splash();
    protected Lifesteal lifesteal = new Lifesteal();
    protected Thorns thorns = new Thorns();

    //Tooltip
    protected string tooltip = string.Empty;

    #region non-serialised public

    public float Hitpoint
    {
        get{ return this.hitpoint; }
        set{ this.hitpoint = value; }
    }

    public float MaxHitpoint
    {
        get{ return this.maxHitPoint; }
        set{ this.maxHitPoint = value; }
    }

    public float BonusDamage
    {
        get { return this.bonusDamage; }
        set { this.bonusDamage = value; }
    }

    public ArmorType ArmorType
    {
        get{ return this.armortype; }
        set{ this.armortype = value; }
    }

    public DamageType DamageType
    {
        get { return this.damagetype; }
        set { this.damagetype = value; }
    }
    public float BaseDamage
    {
        get{ return this.baseDamage; }
        set{ this.baseDamage = value; }
    }

    public int AttackRange
    {
        get{ return this.attackRange; }
        set{ this.attackRange = value; }
    }

    public float AttackSpeed
    {
        get{ return this.attackSpeed; }
        set{ this.attackSpeed = value; }
    }

    public float HpReg
    {
        get{ return this.hpReg; }
        set{ this.hpReg = value; }
    }

    public Buffs MyBuffs
    {
        get{ return this.myBuffs; }
        set{ this.myBuffs = value; }
    }

    public int Price
    {
        get { return this.price; }
        set { this.price = value; }
    }
    public float DamageModifier
    {
        get { return this.damageModifier; }
        set { this.damageModifier = value; }
    }
    public float ProjectileSpeed
    {
        get { return this.projectileSpeed; }
        set { this.projectileSpeed = value; }
    }

    public float ProjectileXOffset
    {
        get { return this.projectileXOffset; }
        set { this.projectileXOffset = value; }
    }

    public float ProjectileYOffset
    {
        get { return this.projectileYOffset; }
        set { this.projectileYOffset = value; }
    }

    public float ProjectileZOffset
    {
        get { return this.projectileZOffset; }
        set { this.projectileZOffset = value; }
    }

    /// <summary>
    /// Filled by UpdateMinionEnemies on minions and by UpdateLegionnaireAllies on legionnaires, so
    /// it holds nearby legionnaires whichever side this unit is on. Each scan assigns a new list
    /// rather than clearing the old one, so a reference taken earlier keeps the old contents.
    /// </summary>
    protected List<GameObject> legionnairesWithinRange = new List<GameObject>();
    public List<GameObject> LegionnairesWithinRange
    {
        get{ return this.legionnairesWithinRange; }
        set{ this.legionnairesWithinRange = value; }
    }

    /// <summary>
    /// The mirror of the list above: filled by UpdateLegionnaireEnemies on legionnaires and by
    /// UpdateMinionAllies on minions, so it holds nearby minions.
    /// </summary>
    protected List<GameObject> minionsWithinRange = new List<GameObject>();
    public List<GameObject> MinionsWithinRange
    {
        get{ return this.minionsWithinRange; }
        set{ this.minionsWithinRange = value; }
    }

    public Splash MySplash
    {
        get{ return this.splash; }
        set{ this.splash = value; }
    }

    public Lifesteal Lifesteal
    {
        get{ return this.lifesteal; }
        set{ this.lifesteal = value; }
    }

    public Thorns Thorns
    {
        get{ return this.thorns; }
        set{ this.thorns = value; }
    }

    public bool Froozen
    {
        get{ return this.froozen; }
        set{ this.froozen = value; }
    }

    public string Tooltip
    {
        get{ return this.tooltip; }
        set{ this.tooltip = value; }
    }

    public int WaveBuilt
    {
        get { return this.waveBuilt; }
        set { this.waveBuilt = value; }
    }

    public DamageBlock BlockDamage
    {
        get { return this.blockDamage; }
        set { this.blockDamage = value; }
    }

    public BounceAttack Bounce
    {
        get { return this.bounce; }
        set { this.bounce = value; }
    }

    public DamageOverTime DoT
    {
        get { return this.doT; }
        set { this.doT = value; }
    }

    #endregion

    #endregion
    #region private variables
    /// <summary>
    /// Set for each attack in applyDamage (1, or the value from critScript or coupdegraceScript)
    /// and read by the target's OnDamage, where a value above 1 shows a red damage pop-up.
    /// </summary>
    private float damageMultiplier;
    [NonSerialized]
    public GameObject closestMinion;
    [NonSerialized]
    public GameObject closestLegionnaire;
    [NonSerialized]
    public Collider closestMinionCollider = new Collider();
    /// <summary>
    /// Zero means no target: updateDistancesToClosest writes 0 when the matching closest object is
    /// null, and walking and fighting treat 0 that way.
    /// </summary>
    float distanceToClosestMinion;
    float distanceToClosestLegionnaire;
    bool isAttacking;
    Collider[] collidersInSphere;
    Collider[] collidersInSphereAllies;
    BaseBehaviour attackerBaseBehaviour;
    GameObject returnObject;
    Vector3 callerPosition;
    Vector3 goTowards;
    GameObject potentialClosestLegionnaire;
    GameObject potentialClosestMinion;
    [NonSerialized]
    public GameObject ball;
    /// <summary>
    /// Radius the agent grows back to after unfreeze; tempRadius is the current step of that
    /// growth.
    /// </summary>
    float targetRadius;
    float tempRadius;
    /// <summary>
    /// Handles to the scan coroutines started in TagRoutines, kept so StopTagRoutines can stop
    /// exactly those two.
    /// </summary>
    IEnumerator alliesRoutine;
    IEnumerator enemiesRoutine;

    #endregion

    void Start()
    {
        // Any coroutine started on this component before Start, for example through TagRoutines,
        // is stopped here so each loop below runs only once.
        this.StopAllCoroutines();
        // The scene must contain objects named GameFlow, ClickHandler and ResourcePanel and one
        // tagged buildOverlay; GameObject.Find returns null otherwise and the GetComponent calls
        // throw.
        gameFlowScript = GameObject.Find("GameFlow").GetComponent<GameFlowScript>();
        click = GameObject.Find("ClickHandler").GetComponent<ClickHandler>();
        bank = GameObject.Find("ResourcePanel").GetComponent<ResourceHandler>();
        startDone = true;
        hitpoint = maxHitPoint;
        time = AttackSpeed;
        navmeshActive = false;
        buildOverlay = GameObject.FindWithTag("buildOverlay").GetComponent<LegionnaireList>();

        navmeshobstacle = GetComponent<NavMeshObstacle>();
        ownCollider = GetComponent<Collider>();
        ownAgent = GetComponent<NavMeshAgent>();
        ownAnimator = GetComponent<Animator>();

        TagRoutines();

        StartCoroutine(UpdateHealthBar());

        // CheckScripts runs before fighting starts because applyDamage and OnDamage read the
        // script fields and buff flags it sets.
        CheckScripts();

        InitiateBaseValues();

        StartCoroutine(updateHpReg());
        StartCoroutine(walking());
        StartCoroutine(fighting());
    }

    //we start and stop routines depending on the type.
    public void TagRoutines()
    {
        if (this.tag == "Legionnaire")
        {
            //grab nearestLegionnaire
            StartCoroutine(alliesRoutine = UpdateLegionnaireAllies());
            //grab nearestMinion
            StartCoroutine(enemiesRoutine = UpdateLegionnaireEnemies());
        }
        else if (this.tag == "Minion")
        {
            //grab nearestMinion
            StartCoroutine(alliesRoutine = UpdateMinionAllies());
            //grab nearestLegionnaire
            StartCoroutine(enemiesRoutine = UpdateMinionEnemies());
        }
    }

    /// <summary>
    /// Stops the scan coroutines only on legionnaires; on a minion this does nothing. With the
    /// scans stopped, the in-range lists and closest fields keep their last values.
    /// </summary>
    public void StopTagRoutines()
    {
        if (this.tag == "Legionnaire")
        {
            //stop the running allies scan
            StopCoroutine(alliesRoutine);
            //stop the running enemies scan
            StopCoroutine(enemiesRoutine);
        }
    }
    //this methods checks if the object has certain scripts on itself, if it does, it adds functionallity ie Crits, DoTs, Stuns etc.
    public void CheckScripts()
    {
        //on-hit effects
        stunScript = (Stun)GetComponent("Stun");
        stompScript = (Stomp)GetComponent("Stomp");
        coupdegraceScript = (Coupdegrace)GetComponent("Coupdegrace");
        critScript = (Crit)GetComponent("Crit");
        chanceOnHitAS = (ChanceOnHitAttackspeed)GetComponent("ChanceOnHitAttackspeed");
        doubleStrikeScript = (DoubleStrike)GetComponent("DoubleStrike");
        splitShotScript = (SplitShot)GetComponent("SplitShot");
        shieldWallScript = (ShieldWall)GetComponent("ShieldWall");
        illusionScript = (Illusions)GetComponent("Illusions");
        chanceOnHitSummon = (ChanceOnHitSummon)GetComponent("ChanceOnHitSummon");
        splitOnDeathScript = (SplitOnDeath)GetComponent("SplitOnDeath");

        //effects
        damageOverTimeScript = (DamageOverTime)GetComponent("DamageOverTime");
        // Each effect found here sets a flag on MyBuffs and replaces the matching property's
        // default instance; OnDamage and applyDamage test the thorns, block, lifesteal and bounce
        // flags before using those properties.
        if (damageOverTimeScript != null)
        {
            MyBuffs.DoTEffect = true;
            DoT = damageOverTimeScript;
        }

        splashScript = (Splash)GetComponent("Splash");
        if (splashScript != null)
        {
            MyBuffs.SplashActive = true;
            MySplash = splashScript;
        }

        thornsScript = (Thorns)GetComponent("Thorns");
        if (thornsScript != null)
        {
            MyBuffs.ThornsActive = true;
            Thorns = thornsScript;
        }

        lifestealScript = (Lifesteal)GetComponent("Lifesteal");
        if (lifestealScript != null)
        {
            Lifesteal = lifestealScript;
            MyBuffs.LifestealActive = true;
        }

        damageBlockScript = (DamageBlock)GetComponent("DamageBlock");
        if (damageBlockScript != null)
        {
            BlockDamage = damageBlockScript;
            MyBuffs.DamageBlock = true;
        }

        bounceAttackScript = (BounceAttack)GetComponent("BounceAttack");
        if (bounceAttackScript != null)
        {
            MyBuffs.BounceAttack = true;
            Bounce = bounceAttackScript;
        }
    }

    /// <summary>
    /// Called from OnDeath so a dead unit's ability components stop acting. Destroy takes effect at
    /// the end of the frame, so they may still run during the current one.
    /// </summary>
    private void DisableScripts()
    {
        //ability specific scripts
        if (GetComponent<Necromancy>() != null) { Destroy(GetComponent<Necromancy>()); }
        if (GetComponent<Smite>() != null) { Destroy(GetComponent<Smite>()); }
        if (GetComponent<Heal>() != null) { Destroy(GetComponent<Heal>()); }
        if (GetComponent<GreaterHeal>() != null) { Destroy(GetComponent<GreaterHeal>()); }
        if (GetComponent<LeadershipAura>() != null) { Destroy(GetComponent<LeadershipAura>()); }
        if (GetComponent<CommandAura>() != null) { Destroy(GetComponent<CommandAura>()); }
        if (GetComponent<HealingAura>() != null) { Destroy(GetComponent<HealingAura>()); }
        if (GetComponent<SuperiorHealingAura>() != null) { Destroy(GetComponent<SuperiorHealingAura>()); }
        if (GetComponent<RainOfFire>() != null) { Destroy(GetComponent<RainOfFire>()); }
        if (GetComponent<Summon>() != null) { Destroy(GetComponent<Summon>()); }
        if (GetComponent<Stomp>() != null) { Destroy(GetComponent<Stomp>()); }
        if (GetComponent<BuffRandomUnit>() != null) { Destroy(GetComponent<BuffRandomUnit>()); }
        if (GetComponent<DamageCone>() != null) { Destroy(GetComponent<DamageCone>()); }
        if (GetComponent<BounceAttack>() != null) { Destroy(GetComponent<BounceAttack>()); }
        // MindControl is the only ability here with a step beyond removal: its KillThem call runs
        // while the component still exists.
        if (GetComponent<MindControl>())
        {
            GetComponent<MindControl>().KillThem();
            Destroy(GetComponent<MindControl>());
        }
    }

    //set values that are temporarely changed by the particular units so that they are not changed permanently.
    private void InitiateBaseValues()
    {
        // Buffs from elsewhere add to these fields, so they start from neutral values: no bonus
        // damage and an attack interval multiplier of 1.
        BonusDamage = 0;
        bonusAttackSpeedMultiplier = 1;

        //this bit of code makes all other units than king get health regen 0.
        if (this.name != "King")
        {
            // Only an object named exactly King keeps its inspector regeneration. updateHpReg
            // still runs for every unit, but it adds 0 unless a HealthReg buff raises HpReg.
            HpReg = 0;
        }
    }

    //this method is called by the projectile script.
    public void OnDamage(DamageType damageType, float damage, GameObject attacker)
    {
        // attackersTag stays empty when the attacker is gone. An empty tag never matches this
        // unit's tag, so damage from a destroyed attacker is applied.
        string attackersTag = string.Empty;

        //if attacker exsists in game-world we get extra info about the unit.
        if (attacker != null)
        {
            attackersTag = attacker.tag;

            // The armor ratio comes from DamageRatios for this pair of damage type and armor type;
            // damage 10, ratio 1.5 and DamageModifier 0.8 give 12.
            ratio = DamageRatios.calculate(damageType, this.ArmorType);
            calibratedDamage = damage * ratio * this.DamageModifier;
        }
        else
        {
            ratio = DamageRatios.calculate(damageType, this.ArmorType);
            calibratedDamage = damage * ratio * this.DamageModifier * (1);
        }

        //we spawn some pop-ups so the player knows what is happening.
        if (attacker != null && attacker.GetComponent<BaseBehaviour>().damageMultiplier > 1.0f && calibratedDamage > 0)
        {
            // A red pop-up appears at the attacker when its last damageMultiplier was above 1. It
            // shows the damage after ratio and modifier, before DamageBlock.
            GameObject popUpCrit = Instantiate(bountyText, attacker.transform.position, Quaternion.identity);
            popUpCrit.GetComponentInChildren<TextMesh>().color = Color.red;
            popUpCrit.GetComponentInChildren<TextMesh>().text = ((int)calibratedDamage).ToString();
        }

        // A negative result counts as a heal and is replaced by the unscaled damage, so heals
        // ignore ratio and modifier. Damage -4 with ratio 1.5 becomes -6, is reset to -4, shows a
        // green 4 and raises hit-points by 4.
        if (calibratedDamage < 0)
        {
            calibratedDamage = damage;

            GameObject heal = Instantiate(bountyText, this.transform.position, Quaternion.identity);
            heal.GetComponentInChildren<TextMesh>().color = Color.green;
            heal.GetComponentInChildren<TextMesh>().text = ((int)(-1 * calibratedDamage)).ToString();
        }

        //damage is dealt to the hp.
        if (MyBuffs.DamageBlock && calibratedDamage > 0) { calibratedDamage = BlockDamage.BlockDamage(calibratedDamage); }

        // Positive damage lands only when the attacker's tag differs from this unit's tag, so
        // same-side hits do nothing; negative damage always lands. Healing is not capped here, but
        // updateHpReg clamps hit-points to MaxHitpoint on its next tick.
        if (this != null && (calibratedDamage > 0 && attackersTag != this.transform.tag) || calibratedDamage < 0)
        {

            Hitpoint -= calibratedDamage;
        }

        //some units bounce damage back to the unit that damaged them.
        if (MyBuffs.ThornsActive && attacker != null && damage > 0)
        {
            // Thorns receives the final damage after ratio and block, not the raw value, and only
            // when the raw damage was positive.
            Thorns.ReturnDamage(calibratedDamage, attacker.GetComponent<BaseBehaviour>());
        }

        //special case for the Shield Wall legionnaire
        if (shieldWallScript != null)
        {
            // Every OnDamage call triggers this, including heals and zero damage.
            shieldWallScript.activateShieldSlam();
        }

        //the camera swipes to the king once the legionnaires king's hit-points go down
        if (this != null && this.name == "King" && hitpoint / MaxHitpoint < 0.1f && !gameFlowScript.alreadySwitchToKingCameraOnce)
        {
            // Below 10 percent of its maximum, for example 9 of 100 hit-points, damage to the King
            // sends the camera up once. The flag on GameFlowScript blocks any repeat.
            gameFlowScript.alreadySwitchToKingCameraOnce = true;
            Camera.main.GetComponent<TransitionHandler>().ResetTriggers();
            gameFlowScript.CameraMoveTime = 1.5f;
            Camera.main.GetComponent<Animator>().SetTrigger("SwipeUp");
        }
        // alreadyDiedOnce lets OnDeath run a single time even if hit-points stay at or below zero
        // through further hits, and Froozen stops fighting from starting new attacks.
        if (hitpoint <= 0 && !alreadyDiedOnce)
        {
            alreadyDiedOnce = true;
            Froozen = true;
            OnDeath(attacker);
        }
    }


    //this is a major method which handles most of the legionnaires on-death-buffs as well as triggering the behaviour for the minions or legionnaires.
    public void OnDeath(GameObject attacker)
    {
        // The attacker's getClosest runs on this unit's list only for its side effect. The
        // returned object is discarded, but the call refreshes the attacker's distance fields.
        if (attacker != null)
        {
            attackerBaseBehaviour = attacker.GetComponent<BaseBehaviour>();
            if (attacker.tag == "Minion")
            {
                attackerBaseBehaviour.getClosest(minionsWithinRange);
            }
            else if (attacker.tag == "Legionnaire")
            {
                attackerBaseBehaviour.getClosest(legionnairesWithinRange);
            }
        }

        // Stops every loop on this unit before the rest of the teardown: scans, walking, fighting,
        // regeneration and the health bar.
        this.StopAllCoroutines();

        if (navmeshobstacle != null && navmeshobstacle.enabled)
        {
            navmeshobstacle.enabled = false;
        }

        if (ownAgent != null && ownAgent.enabled)
        {
            ownAgent.enabled = false;
        }

        //we add some extra user communication in singleplayer (you lose)
        if (name == "King" && !GameObject.Find("NetworkManager").GetComponent<NetworkScript>().multiplayer)
        {
            GameObject.FindGameObjectWithTag("MainUI").transform.Find("GameOverSinglePlayer").gameObject.SetActive(true);
        }

        // With the collider gone, the OverlapSphere scans of other units no longer find this one.
        Destroy(ownCollider);

        if (splitOnDeathScript != null)
        {
            splitOnDeathScript.OnDeathSplit();
        }

        if (transform.tag == "Minion")
        {
            // A killed minion lowers the count that is checked below to detect the end of a wave.
            bank.UpdateMinionsLeft(-1);
            gameFlowScript.EnemiesKilled += 1;
            //User Communication
            if (attacker != null && attacker.name == "King")
            {
                gameFlowScript.EnemiesLeaked += 1;
                // A minion killed by the King pays half its price plus one, with integer division,
                // and counts as leaked. A price of 5 pays 3, and a price of 1 pays 1.
                bank.AddGold(price / 2 + 1);
                GameObject bounty = Instantiate(bountyText, this.transform.position, Quaternion.identity);
                bounty.GetComponentInChildren<TextMesh>().color = Color.yellow;
                bounty.GetComponentInChildren<TextMesh>().text = "+" + (price / 2 + 1).ToString();
            }
            else
            {
                GameObject bounty = Instantiate(bountyText, this.transform.position, Quaternion.identity);
                bounty.GetComponentInChildren<TextMesh>().color = Color.yellow;
                bounty.GetComponentInChildren<TextMesh>().text = "+" + price.ToString();
                bank.AddGold(price);
            }
        }
        else if (transform.tag == "Legionnaire")
        {
            // Dead legionnaires are not destroyed here. They are listed on GameFlowScript, and
            // that list is cleared when a wave ends below.
            gameFlowScript.DeadLegionnaires.Add(this.gameObject);
        }

        if (gameObject.name == "InfiniteWave")
        {
            // When an object named InfiniteWave dies, it advances the wave counter itself.
            gameFlowScript.WaveNumber++;
            bank.UpdateWaveNumber();
        }

        // The wave ends when no minions remain and the wave number has not passed the length of
        // MinionSpawner.wave. The shared aggro flag is reset, so legionnaires without a target
        // stop pushing forward in walking.
        if (bank.MinionsLeft == 0 && gameFlowScript.WaveNumber <= MinionSpawner.wave.Length)
        {
            gameFlowScript.DeadLegionnaires.Clear();
            gameFlowScript.legionniareAggro = false;
            gameFlowScript.StartWaitForOpponent();
        }

        //this Method handles if a the unit dies - but it's tooltip is still active which leads to disabling the tooltip window. Thus freezing the game.
        click.StopDeadTooltip(this.gameObject);
        //General Method. Stops all coroutines in all scripts and initiates death-animation, aswell as disables stats.
        DisableScripts();

        // Random.Range with integers excludes the upper bound, so this picks death1 or death2.
        int anim = UnityEngine.Random.Range(1, 3);
        ownAnimator.SetTrigger("death" + anim);
        transform.Find("Healthbar").gameObject.SetActive(false);

        Destroy(ownAgent);
        Destroy(navmeshobstacle);

        // Minions are removed one second after death, which leaves time for the death animation.
        // Legionnaires stay in the scene unless mind-controlled, and a mind-controlled unit is
        // removed at once.
        if (tag == "Minion")
        {
            Destroy(gameObject, 1.0f);
        }
        if (mindcontrolled)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Runs a pass every 0.1 to 0.2 seconds and steers only when fighting has not set isAttacking
    /// at the start of that pass. The King never walks.
    /// </summary>
    IEnumerator walking()
    {
        while (true)
        {
            if (!isAttacking)
            {
                if (this.name != "King")
                {
                    if (this.tag == "Minion")
                    {
                        ownAnimator.SetBool("walk", true);

                        // A nonzero distance doubles as a target check, because
                        // updateDistancesToClosest writes 0 when there is no target.
                        if (closestLegionnaire != null && distanceToClosestLegionnaire != 0 && ownAgent.enabled)
                        {
                            goTowards = closestLegionnaire.transform.position;

                            if (ownAgent.enabled)
                            {
                                ownAgent.destination = goTowards;
                            }

                            //we wait for a little time, so that the updated path is registred by the ownAgent.hasPath variable
                            yield return new WaitForSeconds(0.05f);

                            // If no path exists 0.05 seconds after the destination is set and the
                            // target is not the King, the minion looks for another reachable
                            // legionnaire.
                            if (closestLegionnaire != null && !ownAgent.hasPath && closestLegionnaire.name != "King" && ownAgent.enabled)
                            {
                                TryToWalkToAnotherLegionnaire();
                            }

                            yield return new WaitForSeconds(0.05f);

                            //if we don't have a path to a place on the map we choose a random block
                            if (closestLegionnaire != null && !ownAgent.hasPath && closestLegionnaire.name == "King")
                            {
                                // When there is no path to the King, the minion moves a whole
                                // number of units from -10 to 9 along x, so it keeps moving
                                // instead of standing still.
                                goTowards = this.transform.position;
                                goTowards.x += UnityEngine.Random.Range(-10, 10);

                                if (ownAgent.enabled)
                                {
                                    ownAgent.destination = goTowards;
                                }
                            }
                        }
                        else if (ownAgent.enabled && closestLegionnaire == null)
                        {
                            // With no legionnaire within aggroRange, the minion follows its
                            // waypoint.
                            goTowards = nextWayPoint;
                            ownAgent.destination = goTowards;
                        }
                    }

                    if (this.tag == "Legionnaire")
                    {
                        // legionniareAggro lives on GameFlowScript and is shared by all units, so
                        // once one legionnaire engages, every legionnaire keeps walking even
                        // without a target.
                        if ((closestMinion == null || !shouldWalk) && !gameFlowScript.legionniareAggro)
                        {
                            ownAnimator.SetBool("walk", false);
                        }
                        else if (gameFlowScript.legionniareAggro && closestMinion == null && bank.MinionsLeft != 0)
                        {
                            gameFlowScript.legionniareAggro = true;
                            ownAnimator.SetBool("walk", true);
                            ownAgent.enabled = true;
                            // Without a target but under global aggro, a legionnaire heads 50
                            // units toward negative z from where it stands, and the goal is
                            // re-aimed on every pass.
                            goTowards = this.transform.position + new Vector3(0, 0, -50);
                            if (ownAgent.enabled)
                            {
                                ownAgent.destination = goTowards;
                            }
                        }
                        else if (closestMinion != null && bank.MinionsLeft != 0)
                        {
                            // Engaging any minion sets the shared aggro flag, which then affects
                            // every legionnaire until a wave ends in OnDeath.
                            gameFlowScript.legionniareAggro = true;
                            ownAnimator.SetBool("walk", true);
                            ownAgent.enabled = true;
                            goTowards = closestMinion.transform.position;
                            if (ownAgent.enabled)
                            {
                                ownAgent.destination = goTowards;
                            }

                            if (!ownAgent.hasPath && ownAgent.enabled)
                            {
                                TryToWalkToAnotherMinion();
                            }
                        }
                    }
                }
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.2f));
        }
    }

    //this method enables a navmeshObstacle while disabling the link to it's navmeshAgent that makes the unit moving. This is so that the legionnaires around it will walk around.
    public void freeze()
    {
        // The agent is disabled before the obstacle is enabled, so the two are never active
        // together on this object, and other agents path around the standing unit.
        navmeshActive = true;
        ownAgent.enabled = false;
        navmeshobstacle.enabled = true;
    }

    //reenables the link between the navmeshAgent and it's navmeshobstacle.
    public void unfreeze()
    {
        // The current radius is saved as the target and the agent is set to 0.2. incAgentRadius
        // then grows it back and re-enables the agent after 0.02 seconds, rather than this method
        // doing so.
        navmeshActive = false;
        targetRadius = ownAgent.radius;
        ownAgent.radius = 0.2f;
        navmeshobstacle.enabled = false;
        StartCoroutine(incAgentRadius());
    }

    /// <summary>
    /// Every 0.1 seconds this decides isAttacking from the range and the distance fields, and
    /// walking reads the result. After an attack it also waits out the full attack interval.
    /// </summary>
    IEnumerator fighting()
    {
        while (true)
        {
            //only when the unit is not frozen
            if (!Froozen)
            {
                // Minions test the legionnaire distance, while legionnaires and the King test the
                // minion distance; in each case a distance of 0 means no target.
                if (AttackRange > distanceToClosestLegionnaire && distanceToClosestLegionnaire != 0 && this.tag == "Minion")
                {
                    isAttacking = true;
                }
                else if (AttackRange > distanceToClosestMinion && distanceToClosestMinion != 0 && (this.tag == "Legionnaire" || this.name == "King"))
                {
                    isAttacking = true;
                }
                else if (closestLegionnaire != null && closestLegionnaire.name == "King" && AttackRange > distanceToClosestLegionnaire - 6 && distanceToClosestLegionnaire != 0 && this.tag == "Minion")
                {
                    // Against the King a minion gets 6 extra units of reach: with range 1 and the
                    // King 6.5 units away, 6.5 - 6 = 0.5 is below 1, so it attacks.
                    isAttacking = true;
                }
                else
                {
                    isAttacking = false;

                    // Leaving the attack state returns a frozen unit to agent movement. The King
                    // never switches either way.
                    if (navmeshActive && this.name != "King")
                    {
                        unfreeze();
                    }
                }

                if (isAttacking)
                {
                    if (!navmeshActive && this.name != "King")
                    {
                        freeze();
                    }
                    ownAnimator.SetBool("walk", false);

                    //this part exists so that minions continues to swarm around the legionnaire's king while its still fighting player 1's army
                    if (tag == "Minion" && closestLegionnaireCollider != null && closestLegionnaire != null)
                    {
                        // A new look coroutine starts on every attack, and each runs until its
                        // target dies or disappears, so several may turn the unit at the same
                        // time.
                        StartCoroutine(look(closestLegionnaire));

                        int number = UnityEngine.Random.Range(1, 3);
                        ownAnimator.SetTrigger("attack" + number);
                        StartCoroutine(applyDamage());
                        // The pause is AttackSpeed scaled by bonusAttackSpeedMultiplier, for
                        // example 1.0 * 0.8 = 0.8 seconds, plus the 0.1 seconds at the end of the
                        // loop.
                        yield return new WaitForSeconds(AttackSpeed * bonusAttackSpeedMultiplier);

                    }
                    else if (tag == "Legionnaire" && closestMinionCollider != null && closestMinion != null)
                    {
                        StartCoroutine(look(closestMinion));

                        int number = UnityEngine.Random.Range(1, 3);
                        ownAnimator.SetTrigger("attack" + number);
                        StartCoroutine(applyDamage());
                        yield return new WaitForSeconds(AttackSpeed * bonusAttackSpeedMultiplier);
                    }
                }
            }
            yield return new WaitForSeconds(.1f);
        }
    }

    //this method applies the reals stats to the enemy while showing the player a simple animation.
    private IEnumerator applyDamage()
    {
        // The hit lands 0.3 seconds after the attack trigger. The target is re-read from the
        // closest fields after the wait, so it may differ from the one the animation aimed at, or
        // be null, in which case the hit is skipped.
        yield return new WaitForSeconds(0.3f);

        if (doubleStrikeScript != null)
        {
            doubleStrikeScript.StrikeTwice();
        }
        //Special damage multipliers.
        if (critScript == null && coupdegraceScript == null)
        {
            // When both critScript and coupdegraceScript exist, only crit is used. The multiplier
            // is set once per attack and shared by melee, projectile and bounce damage; base 10,
            // bonus 2 and a multiplier of 2 give 24.
            damageMultiplier = 1;
        }
        else if (critScript != null)
        {
            damageMultiplier = critScript.crit();
        }
        else if (coupdegraceScript != null)
        {
            damageMultiplier = coupdegraceScript.coupdegrace();
        }

        if (chanceOnHitAS != null)
        {
            chanceOnHitAS.BuffAttackSpeed();
        }

        if (tag == "Minion")
        {
            if (closestLegionnaireCollider != null && closestLegionnaire != null)
            {
                // Below 10 range counts as melee: OnDamage is called directly, and the on-hit
                // effects run only on this path.
                if (AttackRange < 10) // melee
                {
                    closestLegionnaire.GetComponent<BaseBehaviour>().OnDamage(DamageType, (BaseDamage + BonusDamage) * damageMultiplier, this.gameObject);

                    if (splashScript != null)
                    {
                        MySplash.SplashAction(closestLegionnaire.transform);
                    }

                    if (MyBuffs.LifestealActive)
                    {
                        Lifesteal.lifesteal();
                    }
                    if (stunScript != null)
                    {
                        StartCoroutine(stunScript.applyStun(closestLegionnaire.transform));
                    }
                    if (stompScript != null)
                    {
                        stompScript.applyStuns();
                    }
                }
                else
                {
                    // Ranged minions only fire the projectile; splash, lifesteal, stun and stomp
                    // apply to them only in melee.
                    initiateProjectile(closestLegionnaire.GetComponent<BaseBehaviour>()); // ranged
                }
            }
        }
        else if (tag == "Legionnaire")
        {
            if (closestMinionCollider != null && closestMinion != null)
            {
                if (AttackRange < 10) // melee
                {
                    closestMinion.GetComponent<BaseBehaviour>().OnDamage(DamageType, (BaseDamage + BonusDamage) * damageMultiplier, this.gameObject);

                    if (splashScript != null)
                    {
                        MySplash.SplashAction(closestMinion.transform);
                    }

                    if (MyBuffs.LifestealActive)
                    {
                        Lifesteal.lifesteal();
                    }

                    if (illusionScript != null)
                    {
                        illusionScript.summonIllusion();
                    }

                    if (chanceOnHitSummon != null)
                    {
                        chanceOnHitSummon.summonUnit();
                    }

                    if (damageOverTimeScript != null)
                    {
                        StartCoroutine(damageOverTimeScript.ApplyLegionnaireDoT(closestMinion));
                    }

                    if (stunScript != null)
                    {
                        StartCoroutine(stunScript.applyStun(closestMinion.transform));
                    }
                    if (stompScript != null)
                    {
                        stompScript.applyStuns();
                    }

                }
                else if (MyBuffs.BounceAttack)
                {
                    // A legionnaire with a bounce attack and a range of 10 or more uses the bounce
                    // instead of a projectile.
                    StartCoroutine(Bounce.BounceStrike(closestMinion, (BaseDamage + BonusDamage) * damageMultiplier));
                }
                else
                {
                    initiateProjectile(closestMinion.GetComponent<BaseBehaviour>()); // ranged
                    if (splitShotScript != null)
                    {
                        // Receives the minion list from the latest enemy scan, which may include
                        // the main target.
                        splitShotScript.SplitShotAction(minionsWithinRange);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Grows the radius by 0.05 every 0.2 seconds, starting from 0.2, until it reaches
    /// targetRadius; a target of 0.5 takes about six steps.
    /// </summary>
    private IEnumerator incAgentRadius()
    {
        yield return new WaitForSeconds(0.02f);
        if (ownAgent)
        {
            ownAgent.enabled = true;
        }

        tempRadius = 0.2f;
        while (tempRadius < targetRadius)
        {
            tempRadius += 0.05f;
            if (ownAgent)
            {
                ownAgent.radius = tempRadius;
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    //Four coroutines which handles all range checking and determines who's the closest target.
    private IEnumerator UpdateMinionEnemies()
    {
        while (true)
        {
            // Each scan builds a fresh list, so targets that have left range or been destroyed
            // drop out here.
            legionnairesWithinRange = new List<GameObject>();
            collidersInSphere = Physics.OverlapSphere(this.transform.position, aggroRange);

            foreach (Collider col in collidersInSphere)
            {
                //we add the gameobjects to the listing.
                if (col.tag == "Legionnaire")
                {
                    legionnairesWithinRange.Add(col.gameObject);
                }
            }

            // closestLegionnaireCollider keeps its old value when nothing is in range; it is the
            // closestLegionnaire null checks in fighting and applyDamage that stop attacks then.
            closestLegionnaire = getClosest(legionnairesWithinRange);
            if (closestLegionnaire != null)
            {
                closestLegionnaireCollider = closestLegionnaire.GetComponent<Collider>();
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(0.6f, 0.8f));
        }
    }

    private IEnumerator UpdateLegionnaireEnemies()
    {
        while (true)
        {
            minionsWithinRange = new List<GameObject>();
            collidersInSphere = Physics.OverlapSphere(this.transform.position, aggroRange);

            foreach (Collider col in collidersInSphere)
            {
                if (col.tag == "Minion")
                {
                    minionsWithinRange.Add(col.gameObject);
                }
            }

            closestMinion = getClosest(minionsWithinRange);
            if (closestMinion != null)
            {
                closestMinionCollider = closestMinion.GetComponent<Collider>();
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 0.7f));
        }
    }


    private IEnumerator UpdateMinionAllies()
    {
        while (true)
        {
            minionsWithinRange = new List<GameObject>();
            collidersInSphereAllies = Physics.OverlapSphere(this.transform.position, aggroRange);
            foreach (Collider col in collidersInSphereAllies)
            {
                // The unit's own collider is skipped so it never lists itself as an ally.
                if (col != ownCollider && col.tag == "Minion")
                {
                    minionsWithinRange.Add(col.gameObject);
                }
            }
            // Ally lists refresh less often, every 1 to 1.5 seconds, than the enemy scans.
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 1.5f));
        }
    }

    private IEnumerator UpdateLegionnaireAllies()
    {
        while (true)
        {
            legionnairesWithinRange = new List<GameObject>();
            collidersInSphereAllies = Physics.OverlapSphere(this.transform.position, aggroRange);
            foreach (Collider col in collidersInSphereAllies)
            {
                //we add the gameobjects to the listing.
                if (col != ownCollider && col.tag == "Legionnaire")
                {
                    legionnairesWithinRange.Add(col.gameObject);
                }
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 1.5f));
        }
    }

    //we find the closest gameobject in the listings
    private GameObject getClosest(List<GameObject> withinRangeList)
    {
        // Returns the nearest non-null entry other than this object, or null for an empty list. A
        // shortestDistance of 0 stands for nothing chosen yet: for distances 5, 3 and 4 the pick
        // goes to 5, then to 3, and 3 is returned.
        returnObject = null;
        callerPosition = this.transform.position;
        float shortestDistance = 0;
        float distance;

        foreach (GameObject target in withinRangeList)
        {
            if (target != null)
            {
                distance = Vector3.Distance(callerPosition, target.transform.position); //Vector3.Distance calculates the distance between the unit calling the method and the target gameobject

                if (shortestDistance == 0 && target != this.gameObject)
                {
                    returnObject = target;
                    shortestDistance = distance;
                }
                else if (shortestDistance > distance && target != this.gameObject)
                {
                    returnObject = target;
                    shortestDistance = distance;
                }
            }
        }
        // Refreshes both distance fields from the current closest fields, which is the effect
        // OnDeath relies on when it calls this on the attacker.
        updateDistancesToClosest();
        return returnObject;
    }

    /// <summary>
    /// Tries the other legionnaires in range in list order and takes the first one that hasPath
    /// reports as reachable, making it the new closestLegionnaire until the next scan replaces it.
    /// </summary>
    private void TryToWalkToAnotherLegionnaire()
    {
        if (legionnairesWithinRange.Count > 1)
        {
            foreach (GameObject target in legionnairesWithinRange)
            {
                if (ownAgent.enabled && target != closestLegionnaire)
                {
                    ownAgent.destination = target.transform.position;

                    if (ownAgent.hasPath)
                    {
                        closestLegionnaire = target;
                        updateDistancesToClosest();
                        return;
                    }
                }
            }
        }
        // When no other legionnaire is taken and the current target lies ahead in positive z, the
        // minion steps 5 to 9 whole units forward in z.
        if (closestLegionnaire.transform.position.z - this.transform.position.z > 0)
        {
            goTowards = (this.transform.position + new Vector3(0, 0, UnityEngine.Random.Range(5, 10)));
            ownAgent.destination = goTowards;
        }
    }

    /// <summary>
    /// The same search as for legionnaires but over minionsWithinRange, with no fallback move; if
    /// none is reachable, the agent keeps the last destination it tried.
    /// </summary>
    private void TryToWalkToAnotherMinion()
    {
        foreach (GameObject target in minionsWithinRange)
        {
            if (ownAgent.enabled && target != closestMinion)
            {
                ownAgent.destination = target.transform.position;
                if (ownAgent.hasPath)
                {
                    closestMinion = target;
                    updateDistancesToClosest();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Uses full 3D distance, so height differences count toward attack range.
    /// </summary>
    private void updateDistancesToClosest()
    {
        if (closestLegionnaire != null)
        {
            distanceToClosestLegionnaire = Vector3.Distance(this.transform.position, closestLegionnaire.transform.position);
        }
        else
        {
            distanceToClosestLegionnaire = 0;
        }
        if (closestMinion != null)
        {
            distanceToClosestMinion = Vector3.Distance(this.transform.position, closestMinion.transform.position);
        }
        else
        {
            distanceToClosestMinion = 0;
        }
    }

    /// <summary>
    /// Adds HpReg once per second, clamped to MaxHitpoint: 9 of 10 with HpReg 2 becomes 10, not 11.
    /// Any value above the maximum, such as from an uncapped heal, is pulled back to the maximum on
    /// the next tick.
    /// </summary>
    private IEnumerator updateHpReg()
    {
        while (true)
        {
            if (Hitpoint + HpReg <= MaxHitpoint)
            {
                Hitpoint += HpReg;
            }
            else
            {
                Hitpoint = MaxHitpoint;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    private IEnumerator UpdateHealthBar()
    {
        while (true)
        {
            if (healthBar != null)
            {
                // The bar width is the hit-point percentage used as a raw size, so a full bar is
                // 100 units wide and 7 of 10 hit-points give 70.
                float percentage = (this.Hitpoint / this.MaxHitpoint) * 100;
                healthBar.sizeDelta = new Vector2(percentage, healthBar.sizeDelta.y);
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    //initiates the projectile by grabbing data from the particular unit and it's variables. Some data isn't bounded to the particular unit  - eg. damageType, attackdamage multipliers and destination/target.
    public void initiateProjectile(BaseBehaviour target)
    {
        // Damage is fixed at launch from the current damageMultiplier. The Range passed is
        // AttackRange plus 5, so a range of 12 gives 17.
        ball = Instantiate(projectile, this.transform.position, Quaternion.identity);
        projectileScript = ball.GetComponent<ProjectileBehaviour>();
        projectileScript.Damage = (BaseDamage + BonusDamage) * damageMultiplier;
        projectileScript.DamageType = DamageType;
        projectileScript.Target = target;
        projectileScript.Range = AttackRange + 5;
        projectileScript.StartPos = this.transform.position;
        projectileScript.ProjectileSpeed = ProjectileSpeed;
        projectileScript.Attacker = this.gameObject;
        projectileScript.XOffset = projectileXOffset;
        projectileScript.YOffset = projectileYOffset;
        projectileScript.ZOffset = projectileZOffset;
        projectileScript.Initiate(); //this is the real method that initiates the projectile and sets it in motion
    }

    //this method slerps the units insight the velocity of the unit towards the direction of the target.
    private IEnumerator look(GameObject target)
    {
        while (true)
        {
            // Turning ends when the target is destroyed, loses its BaseBehaviour or has died.
            if (target != null && target.GetComponent<BaseBehaviour>() && !target.GetComponent<BaseBehaviour>().alreadyDiedOnce)
            {
                //slerp LookAt and the object has not died.
                Vector3 currForward = Vector3.RotateTowards(this.transform.forward,
                                                          new Vector3(target.transform.position.x - this.transform.position.x, 0,
                                                                      target.transform.position.z - this.transform.position.z), 10 * Time.deltaTime, 0.0f);
                // Only the horizontal direction is used, so the unit turns about the vertical
                // axis, and RotateTowards limits each frame's turn to 10 times deltaTime radians.
                this.transform.rotation = Quaternion.LookRotation(currForward);
            }
            else
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    //some things can reference this method to apply a buff. buffs can target multiple stats and can be speciefied further by damageType.
    public IEnumerator Buff(int duration, float amount, DamageType damageType, string affectedStat, GameObject buffer)
    {
        // This local time hides the public time field, and each buff counts whole seconds up to
        // duration. An unknown affectedStat does nothing and ends immediately.
        int time = 0;
        // A DoT calls OnDamage with amount once per second, duration times, so a negative amount
        // heals. The buffer counts as the attacker for the tag check and for bounty on death.
        if (affectedStat == "DoT")
        {
            while (time < duration && this.gameObject != null)
            {
                OnDamage(damageType, amount, buffer);
                time++;
                yield return new WaitForSeconds(1f);
            }
        }

        else if (affectedStat == "AttackSpeed")
        {
            float speed = AttackSpeed;
            // Only one attack speed buff acts at a time: one started while ASBuffActive is set
            // just waits out its duration and restores nothing. An amount of 0.25 on AttackSpeed
            // 2.0 gives 1.5 seconds between attacks.
            bool applied = !MyBuffs.ASBuffActive;
            if (applied)
            {
                AttackSpeed = speed * (1 - amount);
                MyBuffs.ASBuffActive = true;
            }
            while (time < duration)
            {
                time++;
                yield return new WaitForSeconds(1f);
            }
            if (this.gameObject != null && applied)
            {
                MyBuffs.ASBuffActive = false;
                AttackSpeed = speed;
            }
        }

        else if (affectedStat == "MovementSpeed")
        {
            // Follows the same single-buff rule as attack speed but changes the agent's speed; an
            // amount of 0.3 on speed 5 gives 3.5.
            float movespeed = ownAgent.speed;
            bool applied = !MyBuffs.MSBuffActive;
            if (applied)
            {
                ownAgent.speed = movespeed * (1.0f - amount);
                MyBuffs.MSBuffActive = true;
            }
            while (time < duration)
            {
                time++;
                yield return new WaitForSeconds(1f);
            }
            if (ownAgent != null && applied)
            {
                MyBuffs.MSBuffActive = false;
                ownAgent.speed = movespeed;
            }
        }

        else if (affectedStat == "HealthReg")
        {
            // Health regeneration buffs stack: each adds amount and removes it when it ends, but
            // the first one to end clears HealthRegBuff even while others still run.
            MyBuffs.HealthRegBuff = true;
            HpReg += amount;
            while (time < duration)
            {
                time++;
                yield return new WaitForSeconds(1f);
            }
            if (this.gameObject != null)
            {
                MyBuffs.HealthRegBuff = false;
                HpReg -= amount;
            }
        }
    }

    public void StartDoTDamage(GameObject target)
    {
        // DoT is assigned only in CheckScripts, and only when a DamageOverTime component exists on
        // this object.
        StartCoroutine(DoT.ApplyLegionnaireDoT(target));
    }
}
