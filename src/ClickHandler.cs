/*
 * Drives the unit info panel and its type tooltips from mouse clicks. Each left click in Update
 * raycasts into the scene. A hit on a Legionnaire- or Minion-tagged object updates the king or
 * upgrade overlays and calls ChangeInfoTarget, which starts the UpdateStats coroutine: it fills
 * the panel once, then refreshes health, damage and attack speed every half second. Other hits,
 * while the team list is non-empty, close one layer per click: an armor or weapon tooltip, then
 * the next-wave tooltip, then the panel. The fields target, updateStats, updateWave and
 * nextWaveTooltipActive record which view is open. InfoPanelInit, run from Start, resolves all UI
 * references.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClickHandler : MonoBehaviour
{
    /// <summary>
    /// Info panel widgets: InfoPanelInit finds these by child index and name, not through the
    /// inspector.
    /// </summary>
    private Text damageText;
    private Text healthText;
    private Text damageTypeText;
    private Text armorTypeText;
    private Text abilityText;
    private Text abilityTextTitle;
    private Text attackSpeedText;
    private Text unitName;
    private MinionSpawner minionSpawner;
    private GameFlowScript gameFlow;
    private Image damageTypeImage;
    private Image armorTypeImage;
    private Image damageMeleeImage;
    private Image damageRangeImage;
    private Image abilityImage;
    private Image unitImage;
    private GameObject infoPanel;
    private GameObject resourcePanel;

    /// <summary>
    /// Shown in the ability slot when the clicked unit has no abilityImage.
    /// </summary>
    public Sprite noAbilityImage;

    /// <summary>
    /// Damage-type icons, chosen from the unit's DamageType by UpdateStats and
    /// DisplayNextWaveTooltip.
    /// </summary>
    public Sprite chaosDamage;
    public Sprite normalDamage;
    public Sprite pierceDamage;
    public Sprite siegeDamage;
    public Sprite magicDamage;

    /// <summary>
    /// Armor-type icons, chosen the same way from ArmorType.
    /// </summary>
    public Sprite heavyArmor;
    public Sprite lightArmor;
    public Sprite mediumArmor;
    public Sprite fortifiedArmor;
    public Sprite heroArmor;
    public Sprite invulnerable;
    public Sprite unarmored;

    /// <summary>
    /// The armor or weapon tooltip child currently shown, or the whole next-wave tooltip after
    /// DisplayNextWaveTooltip, so the Stop methods can hide whichever one is up.
    /// </summary>
    private GameObject target;

    /// <summary>
    /// TooltipPanel and its twelve per-type children, indexed in InfoPanelInit.
    /// </summary>
    private GameObject tooltip;
    private GameObject tooltipMediumArmor;
    private GameObject tooltipHeavyArmor;
    private GameObject tooltipLightArmor;
    private GameObject tooltipFortifiedArmor;
    private GameObject tooltipHeroArmor;
    private GameObject tooltipUnarmored;
    private GameObject tooltipInvulnerable;
    private GameObject tooltipPiercing;
    private GameObject tooltipSiege;
    private GameObject tooltipChaos;
    private GameObject tooltipMagic;
    private GameObject tooltipNormal;
    /// <summary>
    /// Slot labels whose text picks which type tooltip to show.
    /// </summary>
    private Text targetArmor;
    private Text targetWeapon;

    //Variables for next wave tooltip
    private GameObject nextWaveTooltip;
    private Text nextUnitName;
    private Text nextDamageText;
    private Text nextHealthText;
    private Text nextDamageTypeText;
    private Text nextArmorTypeText;
    private Text nextMinionCountText;
    private Image tooltipdamageTypeImage;
    private Image tooltiparmorTypeImage;
    private Image tooltipdamageMeleeImage;
    private Image tooltipdamageRangeImage;
    private Image tooltipunitImage;
    /// <summary>
    /// True while the next-wave tooltip owns the panel; the armor and weapon tooltip methods read
    /// it to choose which slot to read from.
    /// </summary>
    private bool nextWaveTooltipActive;

    //animations
    private Animator infoPanelAnimation;

    /// <summary>
    /// Reused for every click rather than created per frame.
    /// </summary>
    RaycastHit hit;
    Ray ray;

    private GameObject buildOverlay;
    private GameObject kingUpgrades;
    private Tooltips toolTipArmor;
    private GameObject slots;
    private GameObject armorSlot;
    private GameObject weaponSlot;
    private GameObject nextWaveArmorSlot;
    private GameObject nextWaveWeaponSlot;

    /// <summary>
    /// Loop condition of UpdateStats; clearing it ends the coroutine when it next wakes.
    /// </summary>
    private bool statsUpdate;
    /// <summary>
    /// Stored so StopUpdateStats can stop this exact coroutine instance.
    /// </summary>
    private IEnumerator statsRoutine;
    /// <summary>
    /// Set when a type tooltip is opened over the next-wave tooltip, so StopDisplayNextWave goes
    /// back to that tooltip instead of closing it.
    /// </summary>
    private bool updateWave;
    /// <summary>
    /// Set when a type tooltip is opened over the unit slots; Update checks it first, so a click
    /// closes only that tooltip.
    /// </summary>
    private bool updateStats;

    protected BaseBehaviour clickedTarget;
    private BaseBehaviour nextMinion;

    void Start()
    {
        buildOverlay = GameObject.FindGameObjectWithTag("buildOverlay");
        kingUpgrades = GameObject.Find("KingOverlay");
        // Besides the panel widgets, this also finds GameFlow and its MinionSpawner, which
        // DisplayNextWaveTooltip depends on.
        InfoPanelInit();
        resourcePanel = GameObject.Find("ResourcePanel");
        toolTipArmor = GameObject.Find("SlotE").GetComponent<Tooltips>();
    }

    void Update()
    {
        // Only the left button, and only on the frame it goes down.
        if (Input.GetMouseButtonDown(0))
        {

            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Clicks that hit no collider do nothing, so every open view stays as it is.
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.gameObject.tag.Equals("Legionnaire") || hit.transform.gameObject.tag.Equals("Minion"))
                {
                    // The question mark is cleared first and turned back on only when the King is
                    // hit, so selecting any other unit hides it.
                    kingUpgrades.GetComponent<KingUpgrades>().IsQuestionMarkActive(false);
                    if (hit.transform.gameObject.name.Equals("King"))
                    {
                        kingUpgrades.GetComponent<KingUpgrades>().IsQuestionMarkActive(true);
                    }
                    else if (hit.transform.gameObject.tag.Equals("Legionnaire") && hit.transform.GetComponent<UpgradesScript>() != null)
                    {
                        // Only legionnaires with an UpgradesScript switch the build overlay to
                        // their upgrade list; other legionnaires and all minions go straight to
                        // the info panel.
                        buildOverlay.GetComponent<LegionnaireList>().switchToUpgradeList(hit.transform.gameObject.GetComponent<UpgradesScript>().makeList(), hit.transform.gameObject);
                    }
                    // Every tagged hit, the King included, becomes the info panel's target.
                    ChangeInfoTarget(hit.transform.gameObject.GetComponent<BaseBehaviour>());
                }
                else if (buildOverlay.GetComponent<LegionnaireList>().ActiveTeamList.Count != 0 && buildOverlay != null)
                {
                    // A click outside the build overlay returns it to the team panel. The question
                    // mark stays on only if the click also falls inside the king overlay's second
                    // child.
                    if (!RectTransformUtility.RectangleContainsScreenPoint(buildOverlay.GetComponent<RectTransform>(), Input.mousePosition))
                    {
                        buildOverlay.GetComponent<LegionnaireList>().SwitchToTeamPanel();
                        if (!RectTransformUtility.RectangleContainsScreenPoint(kingUpgrades.transform.GetChild(1).GetComponent<RectTransform>(), Input.mousePosition))
                        {
                            kingUpgrades.GetComponent<KingUpgrades>().IsQuestionMarkActive(false);
                        }
                    }
                    // Clicks over the info or resource panel return here, so using those panels
                    // does not close what is shown in them.
                    if (RectTransformUtility.RectangleContainsScreenPoint(infoPanel.GetComponent<RectTransform>(), Input.mousePosition)) { return; }
                    if (RectTransformUtility.RectangleContainsScreenPoint(resourcePanel.GetComponent<RectTransform>(), Input.mousePosition)) { return; }

                    // One layer closes per click. Example: a unit is shown with its armor tooltip
                    // open. The first click hides the tooltip and brings the slots back; the
                    // second click closes the unit panel.
                    if (updateStats)
                    {
                        StopDisplayTooltip();
                    }
                    else if (nextWaveTooltipActive)
                    {
                        StopDisplayNextWave();
                    }
                    else if (ClickedTarget != null)
                    {
                        StopCurrentToolTip();
                    }
                }

                
            }
            
        }
    }

    public BaseBehaviour ClickedTarget
    {
        get
        {
            // Backed by the protected field, which UpdateStats also reads directly for the bonus
            // multiplier.
            return clickedTarget;
        }
        set
        {
            clickedTarget = value;
        }
    }


    public void ChangeInfoTarget(BaseBehaviour newTarget)
    {
        // Stopping the old routine first keeps a single UpdateStats loop writing to the panel.
        if (clickedTarget != null)
        {
            StopCurrentToolTip();
        }

        ClickedTarget = newTarget;
        // The new coroutine is stored in statsRoutine before it starts, so StopUpdateStats can end
        // it later.
        StartCoroutine(statsRoutine = UpdateStats());

    }

    public void StopCurrentToolTip()
    {
        // statsRoutine is only assigned in ChangeInfoTarget, together with ClickedTarget, so this
        // check ties the stop to a started routine.
        if (ClickedTarget != null)
        {
            StopUpdateStats();

        }

    }

    //animations

    public void StopUpdateStats()
    {
        // Besides ending the refresh loop, this hides the slots, any open type tooltip and the
        // next-wave tooltip, closing every view over the panel at once.
        StopCoroutine(statsRoutine);
        statsUpdate = false;
        slots.SetActive(false);
        tooltip.SetActive(false);
        if (target != null)
        {
            target.SetActive(false);
        }
        nextWaveTooltip.SetActive(false);

        infoPanelAnimation.SetBool("panelmode", false);
        // Rebind resets the animator to its default state, so the panel drops back right away
        // instead of waiting for a transition.
        infoPanelAnimation.Rebind();
    }

    public void StopDeadTooltip(GameObject deadUnit)
    {
        // Closes the panel only when the unit that died is the one on display; other deaths leave
        // it open.
        if (deadUnit != null && ClickedTarget != null && ClickedTarget.gameObject == deadUnit)
        {
            StopCurrentToolTip();
        }
    }

    public IEnumerator UpdateStats()
    {
        //animations
        infoPanelAnimation.Rebind();
        // Rebinding before setting panelmode restarts the opening animation from its default state
        // for every new selection.
        infoPanelAnimation.SetBool("panelmode", true);

        statsUpdate = true;
        nextWaveTooltip.SetActive(false);
        slots.SetActive(true);
        nextWaveTooltipActive = false;
        damageTypeText.text = ClickedTarget.DamageType.ToString();
        armorTypeText.text = ClickedTarget.ArmorType.ToString();
        unitName.text = ClickedTarget.name;

        //Change sprites for armor
        if (ClickedTarget.ArmorType == ArmorType.Fortified)
        {
            // An armor type not matched by this chain keeps the sprite of the unit shown before.
            armorTypeImage.sprite = fortifiedArmor;
        }
        else if (ClickedTarget.ArmorType == ArmorType.Medium)
        {
            armorTypeImage.sprite = mediumArmor;
        }
        else if (ClickedTarget.ArmorType == ArmorType.Heavy)
        {
            armorTypeImage.sprite = heavyArmor;
        }
        else if (ClickedTarget.ArmorType == ArmorType.Unarmored)
        {
            armorTypeImage.sprite = unarmored;
        }
        else if (ClickedTarget.ArmorType == ArmorType.Hero)
        {
            armorTypeImage.sprite = heroArmor;
        }
        else if (ClickedTarget.ArmorType == ArmorType.Invulnerable)
        {
            armorTypeImage.sprite = invulnerable;
        }
        else if (ClickedTarget.ArmorType == ArmorType.Light)
        {
            armorTypeImage.sprite = lightArmor;
        }

        //Change sprites for damage
        if (ClickedTarget.DamageType == DamageType.Chaos)
        {
            // As with armor, an unmatched damage type keeps the earlier sprite.
            damageTypeImage.sprite = chaosDamage;
        }
        else if (ClickedTarget.DamageType == DamageType.Magic)
        {
            damageTypeImage.sprite = magicDamage;
        }
        else if (ClickedTarget.DamageType == DamageType.Piercing)
        {
            damageTypeImage.sprite = pierceDamage;
        }
        else if (ClickedTarget.DamageType == DamageType.Normal)
        {
            damageTypeImage.sprite = normalDamage;
        }
        else if (ClickedTarget.DamageType == DamageType.Siege)
        {
            damageTypeImage.sprite = siegeDamage;
        }

        //changing the melee and range image depending on the attackrange of the unit
        if (ClickedTarget.AttackRange > 10)
        {
            // AttackRange above 10 counts as ranged: 12 shows the range icon, while exactly 10
            // shows melee.
            damageMeleeImage.gameObject.SetActive(false);
            damageRangeImage.gameObject.SetActive(true);
        }
        else
        {
            damageMeleeImage.gameObject.SetActive(true);
            damageRangeImage.gameObject.SetActive(false);
        }

        // The portrait comes from the unit's own Image component; a null sprite keeps the previous
        // portrait.
        if (ClickedTarget.GetComponent<Image>().sprite != null)
        {
            unitImage.sprite = ClickedTarget.GetComponent<Image>().sprite;
        }
        abilityText.text = ClickedTarget.abilityTooltip;

        if (ClickedTarget.abilityName != null)
        {
            abilityTextTitle.text = ClickedTarget.abilityName;
        }
        else
        {
            // Fallback title when the unit sets no abilityName; the tooltip text is set above with
            // no fallback.
            abilityTextTitle.text = "No Ability";
        }

        if (ClickedTarget.abilityImage != null)
        {
            abilityImage.sprite = ClickedTarget.abilityImage;
        }
        else
        {
            abilityImage.sprite = noAbilityImage;
        }


        // Runs until statsUpdate is cleared by StopUpdateStats or DisplayNextWaveTooltip.
        while (statsUpdate)
        {
            // The casts truncate: 57.9 hit points of 120 show as "57 / 120".
            healthText.text = ((int)ClickedTarget.Hitpoint).ToString() + " / " + ((int)ClickedTarget.MaxHitpoint).ToString();
            damageText.text = ((int)ClickedTarget.BaseDamage).ToString() + " + " + ((int)ClickedTarget.BonusDamage).ToString(); //ingame

            // Speed times bonus multiplier, cut to two decimals: 0.9 × 1.25 = 1.125 → 112.5 → 112
            // → 1.12.
            attackSpeedText.text = "Attack Speed: " + ((int)(ClickedTarget.AttackSpeed * clickedTarget.bonusAttackSpeedMultiplier * 100f) / 100f).ToString();

            // Real-time wait, so the refresh goes on when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(0.5f); //ingame
        }
    }

    public void DisplayArmorTooltip()
    {
        tooltip.SetActive(true);
        // The label is read from whichever view is open. That view is then hidden and flagged, so
        // the matching Stop method can bring it back.
        if (nextWaveTooltipActive)
        {
            targetArmor = nextWaveArmorSlot.transform.GetChild(1).GetComponent<Text>();
            nextWaveTooltip.SetActive(false);
            updateWave = true;

        }
        else
        {
            targetArmor = armorSlot.transform.GetChild(1).GetComponent<Text>();
            slots.SetActive(false);
            updateStats = true;

        }

        // Cases match the armor type names. A label matching none of them shows the empty
        // TooltipPanel, with target still set to its earlier value.
        switch (targetArmor.text)
        {
            case "Medium":
                target = tooltipMediumArmor;
                target.SetActive(true);
                break;
            case "Light":
                target = tooltipLightArmor;
                target.SetActive(true);
                break;
            case "Heavy":
                target = tooltipHeavyArmor;
                target.SetActive(true);
                break;
            case "Unarmored":
                target = tooltipUnarmored;
                target.SetActive(true);
                break;
            case "Hero":
                target = tooltipHeroArmor;
                target.SetActive(true);
                break;
            case "Invulnerable":
                target = tooltipInvulnerable;
                target.SetActive(true);
                break;
            case "Fortified":
                target = tooltipFortifiedArmor;
                target.SetActive(true);
                break;
        }
    }

    public void DisplayWeaponTooltip()
    {
        // Hides the previous tooltip or view first, so switching from armor to weapon leaves only
        // one child visible.
        if (target != null)
        {
            target.SetActive(false);
        }
        tooltip.SetActive(true);
        if (nextWaveTooltipActive)
        {
            targetWeapon = nextWaveWeaponSlot.transform.GetChild(1).GetComponent<Text>();
            nextWaveTooltip.SetActive(false);
            updateWave = true;
        }
        else
        {
            targetWeapon = weaponSlot.transform.GetChild(1).GetComponent<Text>();
            slots.SetActive(false);
            updateStats = true;

        }

        // Cases match the damage type names; any other label opens the panel with no new child.
        switch (targetWeapon.text)
        {
            case "Piercing":
                target = tooltipPiercing;
                target.SetActive(true);
                break;
            case "Normal":
                target = tooltipNormal;
                target.SetActive(true);
                break;
            case "Magic":
                target = tooltipMagic;
                target.SetActive(true);
                break;
            case "Siege":
                target = tooltipSiege;
                target.SetActive(true);
                break;
            case "Chaos":
                target = tooltipChaos;
                target.SetActive(true);
                break;
        }
    }

    public void DisplayNextWaveTooltip()
    {
        // Closes an open type tooltip so it does not cover the wave preview.
        if (tooltip.activeSelf)
        {
            tooltip.SetActive(false);
            target.SetActive(false);
        }
        //animations
        infoPanelAnimation.SetBool("panelmode", true);

        slots.SetActive(false);
        nextWaveTooltip.SetActive(true);
        nextWaveTooltipActive = true;
        // Clearing statsUpdate lets UpdateStats end at its next wake; statsRoutine itself is not
        // stopped here.
        statsUpdate = false;
        // target now points at the whole next-wave tooltip, so StopDisplayTooltip and
        // StopDisplayNextWave hide it.
        target = nextWaveTooltip;


        // WaveNumber indexes minions and amount directly. From 30 on, entry 29 is reused: wave 34
        // previews entry 29.
        if (gameFlow.WaveNumber < 30)
        {
            nextMinion = minionSpawner.minions[gameFlow.WaveNumber].GetComponent<BaseBehaviour>();
            nextDamageTypeText.text = nextMinion.DamageType.ToString();
            nextArmorTypeText.text = nextMinion.ArmorType.ToString();
            nextUnitName.text = nextMinion.name;
            nextMinionCountText.text = minionSpawner.amount[gameFlow.WaveNumber].ToString();
        }
        else
        {

            nextMinion = minionSpawner.minions[29].GetComponent<BaseBehaviour>();
            nextDamageTypeText.text = nextMinion.DamageType.ToString();
            nextArmorTypeText.text = nextMinion.ArmorType.ToString();
            nextUnitName.text = nextMinion.name;
            nextMinionCountText.text = minionSpawner.amount[29].ToString();
        }

        // Same armor sprite mapping as UpdateStats, applied to the preview's own image.
        if (nextMinion.ArmorType == ArmorType.Fortified)
        {
            tooltiparmorTypeImage.sprite = fortifiedArmor;
        }
        else if (nextMinion.ArmorType == ArmorType.Medium)
        {
            tooltiparmorTypeImage.sprite = mediumArmor;
        }
        else if (nextMinion.ArmorType == ArmorType.Heavy)
        {
            tooltiparmorTypeImage.sprite = heavyArmor;
        }
        else if (nextMinion.ArmorType == ArmorType.Unarmored)
        {
            tooltiparmorTypeImage.sprite = unarmored;
        }
        else if (nextMinion.ArmorType == ArmorType.Hero)
        {
            tooltiparmorTypeImage.sprite = heroArmor;
        }
        else if (nextMinion.ArmorType == ArmorType.Invulnerable)
        {
            tooltiparmorTypeImage.sprite = invulnerable;
        }
        else if (nextMinion.ArmorType == ArmorType.Light)
        {
            tooltiparmorTypeImage.sprite = lightArmor;
        }


        if (nextMinion.DamageType == DamageType.Chaos)
        {
            tooltipdamageTypeImage.sprite = chaosDamage;
        }
        else if (nextMinion.DamageType == DamageType.Magic)
        {
            tooltipdamageTypeImage.sprite = magicDamage;
        }
        else if (nextMinion.DamageType == DamageType.Piercing)
        {
            tooltipdamageTypeImage.sprite = pierceDamage;
        }
        else if (nextMinion.DamageType == DamageType.Normal)
        {
            tooltipdamageTypeImage.sprite = normalDamage;
        }
        else if (nextMinion.DamageType == DamageType.Siege)
        {
            tooltipdamageTypeImage.sprite = siegeDamage;
        }
        // The preview portrait is read from the prefab's Image; a null sprite keeps the last one.
        if (nextMinion.GetComponent<Image>().sprite != null)
        {
            tooltipunitImage.sprite = nextMinion.GetComponent<Image>().sprite;
        }

        // Preview stats are the prefab's values scaled by Difficulty and truncated: 250 × 1.3 =
        // 325, and 37 × 1.3 = 48.1 shows as 48.
        nextHealthText.text = ((int)(nextMinion.MaxHitpoint * gameFlow.Difficulty)).ToString();
        nextDamageText.text = ((int)(nextMinion.BaseDamage * gameFlow.Difficulty)).ToString();

        // Same threshold of 10 as UpdateStats for the melee or range icon.
        if (nextMinion.AttackRange > 10)
        {
            tooltipdamageMeleeImage.gameObject.SetActive(false);
            tooltipdamageRangeImage.gameObject.SetActive(true);
        }
        else
        {
            tooltipdamageMeleeImage.gameObject.SetActive(true);
            tooltipdamageRangeImage.gameObject.SetActive(false);
        }
    }

    public void StopDisplayTooltip()
    {
        // Closes a type tooltip opened over the unit slots and shows the slots again.
        if (target != null)
        {
            target.SetActive(false);
        }
        nextWaveTooltip.SetActive(false);
        slots.SetActive(true);
        updateStats = false;
        tooltip.SetActive(false);
    }

    public void StopDisplayNextWave()
    {
        if (target != null)
        {
            target.SetActive(false);
        }
        // A type tooltip was opened over the preview, so close just that tooltip and show the
        // preview again.
        if (updateWave)
        {
            tooltip.SetActive(false);
            updateWave = false;
            nextWaveTooltip.SetActive(true);
        }
        else
        {
            // Otherwise the preview itself closes and nextWaveTooltipActive is cleared, so later
            // type tooltips read from the unit slots.
            nextWaveTooltip.SetActive(false);
            nextWaveTooltipActive = false;
            infoPanelAnimation.SetBool("panelmode", false); //puts it by default behind the upgrade tree (visible)
        }
    }

    void InfoPanelInit()
    {
        // Every reference below depends on the scene hierarchy's child order and names; reordering
        // children breaks these lookups.
        infoPanel = GameObject.FindWithTag("infoPanel");

        //animations
        infoPanelAnimation = infoPanel.GetComponent<Animator>();

        // Child 0 of the info panel holds the stat rows: 0 name and portrait, 1 damage, 2 health,
        // 3 damage type, 4 armor type, 5 attack speed, 6 ability.
        unitName = infoPanel.transform.GetChild(0).GetChild(0).Find("UnitNameText").GetComponent<Text>();
        unitImage = infoPanel.transform.GetChild(0).GetChild(0).Find("UnitImage").GetComponent<Image>();


        damageText = infoPanel.transform.GetChild(0).GetChild(1).Find("DamageText").GetComponent<Text>();
        damageRangeImage = infoPanel.transform.GetChild(0).GetChild(1).Find("DamageRangeImage").GetComponent<Image>();
        damageMeleeImage = infoPanel.transform.GetChild(0).GetChild(1).Find("DamageMeleeImage").GetComponent<Image>();


        healthText = infoPanel.transform.GetChild(0).GetChild(2).Find("HealthText").GetComponent<Text>();

        damageTypeText = infoPanel.transform.GetChild(0).GetChild(3).Find("DamageTypeText").GetComponent<Text>();
        damageTypeImage = infoPanel.transform.GetChild(0).GetChild(3).Find("DamageTypeImage").GetComponent<Image>();

        armorTypeText = infoPanel.transform.GetChild(0).GetChild(4).Find("ArmorTypeText").GetComponent<Text>();
        armorTypeImage = infoPanel.transform.GetChild(0).GetChild(4).Find("ArmorTypeImage").GetComponent<Image>();

        attackSpeedText = infoPanel.transform.GetChild(0).GetChild(5).Find("AttackSpeedText").GetComponent<Text>();

        abilityText = infoPanel.transform.GetChild(0).GetChild(6).Find("AbilityText").GetComponent<Text>();
        abilityTextTitle = infoPanel.transform.GetChild(0).GetChild(6).Find("AbilityTitle").GetComponent<Text>();
        abilityImage = infoPanel.transform.GetChild(0).GetChild(6).Find("AbilityImage").GetComponent<Image>();


        // GameObject.Find only returns active objects, so TooltipPanel must start active. It is
        // hidden below once its children are taken.
        tooltip = GameObject.Find("TooltipPanel");
        // Children 0 to 6 are armor tooltips and 7 to 11 damage tooltips, in the order these
        // fields expect.
        tooltipMediumArmor = tooltip.transform.GetChild(0).gameObject;
        tooltipHeavyArmor = tooltip.transform.GetChild(1).gameObject;
        tooltipLightArmor = tooltip.transform.GetChild(2).gameObject;
        tooltipFortifiedArmor = tooltip.transform.GetChild(3).gameObject;
        tooltipHeroArmor = tooltip.transform.GetChild(4).gameObject;
        tooltipUnarmored = tooltip.transform.GetChild(5).gameObject;
        tooltipInvulnerable = tooltip.transform.GetChild(6).gameObject;
        tooltipPiercing = tooltip.transform.GetChild(7).gameObject;
        tooltipNormal = tooltip.transform.GetChild(8).gameObject;
        tooltipMagic = tooltip.transform.GetChild(9).gameObject;
        tooltipSiege = tooltip.transform.GetChild(10).gameObject;
        tooltipChaos = tooltip.transform.GetChild(11).gameObject;
        tooltip.SetActive(false);

        // Children 3 and 4 of Slots are the weapon and armor slots; child 1 of each is the label
        // the type tooltips read.
        slots = GameObject.Find("Slots");
        weaponSlot = slots.transform.GetChild(3).gameObject;
        armorSlot = slots.transform.GetChild(4).gameObject;

        // The next-wave tooltip is the third child of TooltipPanel's parent. Its children follow
        // the same row layout: 0 unit, 1 damage, 2 health, 3 damage type, 4 armor type, 5 count.
        nextWaveTooltip = tooltip.transform.parent.GetChild(2).gameObject;
        nextWaveWeaponSlot = nextWaveTooltip.transform.GetChild(3).gameObject;
        nextWaveArmorSlot = nextWaveTooltip.transform.GetChild(4).gameObject;
        nextUnitName = nextWaveTooltip.transform.GetChild(0).GetChild(1).GetComponent<Text>();
        nextDamageText = nextWaveTooltip.transform.GetChild(1).GetChild(1).GetComponent<Text>();
        nextHealthText = nextWaveTooltip.transform.GetChild(2).GetChild(1).GetComponent<Text>();
        nextDamageTypeText = nextWaveTooltip.transform.GetChild(3).GetChild(1).GetComponent<Text>();
        nextArmorTypeText = nextWaveTooltip.transform.GetChild(4).GetChild(1).GetComponent<Text>();
        nextMinionCountText = nextWaveTooltip.transform.GetChild(5).GetChild(1).GetComponent<Text>();

        tooltipunitImage = nextWaveTooltip.transform.GetChild(0).GetChild(0).GetComponent<Image>();

        tooltipdamageMeleeImage = nextWaveTooltip.transform.GetChild(1).GetChild(0).GetComponent<Image>();
        tooltipdamageRangeImage = nextWaveTooltip.transform.GetChild(1).GetChild(2).GetComponent<Image>();

        tooltipdamageTypeImage = nextWaveTooltip.transform.GetChild(3).GetChild(0).GetComponent<Image>();
        tooltiparmorTypeImage = nextWaveTooltip.transform.GetChild(4).GetChild(0).GetComponent<Image>();

        gameFlow = GameObject.Find("GameFlow").GetComponent<GameFlowScript>();
        // The spawner is the first child of GameFlow; its minions and amount arrays back the
        // next-wave preview.
        minionSpawner = gameFlow.transform.GetChild(0).GetComponent<MinionSpawner>();
    }
}
