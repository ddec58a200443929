/*
 * Spends the Wood balance, shown to the player as ore, on upgrades for the King object. Three stat
 * upgrades each cost 50 and add 3 income, and each is capped at 30 purchases; after that its
 * button shows MAXED and stays disabled. One ability out of four costs 150 and can be bought once.
 * The large question mark on the map signals that an ability is affordable and not yet bought, and
 * IsQuestionMarkActive switches the animators between the upgrade panel and the ability panel.
 * Buttons are found by child index: child 0 holds health, damage and regeneration in that order,
 * and child 1 holds the four ability buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class KingUpgrades : MonoBehaviour
{

    private BaseBehaviour kingstats;
    private ResourceHandler bank;
    /// <summary>
    /// Ore paid per stat upgrade.
    /// </summary>
    private int upgradeCost = 50;
    /// <summary>
    /// Ore paid for the single ability.
    /// </summary>
    private int spellCost = 150;
    /// <summary>
    /// Number of purchases per stat after which its button is disabled for good.
    /// </summary>
    private int maxUpgrades = 30;

    Color transparent = new Color(0, 0, 0, 0);

    /// <summary>
    /// Amount added per purchase, set in the Inspector.
    /// </summary>
    [SerializeField]
    private int hitpointsIncrease;
    [SerializeField]
    private int hpregIncrease;

    [SerializeField]
    private int dmgIncrease;

    /// <summary>
    /// Purchase counters compared against maxUpgrades.
    /// </summary>
    private int hitpointsIncreases;
    private int hpregIncreases;
    private int dmgIncreases;
    /// <summary>
    /// Once set, the question mark stays hidden.
    /// </summary>
    private bool boughtSpell;

    private Button hitpointsBtn;
    private Button hpregBtn;
    private Button dmgBtn;

    private GameObject kingspellBtns;
    private GameObject kingUpgradeBtns;

    private GameObject largeQuestionMark;
    private GameObject king;

    private TextAnimation mainTextAnimation;

    // Start is called before the first frame update
    void Start()
    {
        mainTextAnimation = GameObject.FindWithTag("TextAnimation").transform.Find("MainText").GetComponent<TextAnimation>();
        bank = GameObject.FindWithTag("MainUI").transform.Find("ResourcePanel").GetComponent<ResourceHandler>();
        // Index 2 is regeneration and index 1 is damage, matching the InfoText updates in the
        // upgrade methods.
        hitpointsBtn = transform.GetChild(0).GetChild(0).GetComponent<Button>();
        hpregBtn = transform.GetChild(0).GetChild(2).GetComponent<Button>();
        dmgBtn = transform.GetChild(0).GetChild(1).GetComponent<Button>();
        largeQuestionMark = GameObject.Find("Map").transform.Find("Questionmark").gameObject;
        kingspellBtns = transform.GetChild(1).gameObject;
        kingUpgradeBtns = transform.GetChild(0).gameObject;
        king = GameObject.Find("King");
        kingstats = king.GetComponent<BaseBehaviour>();
        transform.GetChild(0).GetChild(0).transform.Find("CostText").GetComponent<Text>().text = upgradeCost.ToString();
        transform.GetChild(0).GetChild(1).transform.Find("CostText").GetComponent<Text>().text = upgradeCost.ToString();
        transform.GetChild(0).GetChild(2).transform.Find("CostText").GetComponent<Text>().text = upgradeCost.ToString();
        // Passing false shows the stat upgrade panel at start.
        IsQuestionMarkActive(false);
        UpdateCanAffordSpell();
        kingstats.abilityTooltip = "You may buy one ability for your king, costs 150 Ores and cannot be undone";
        kingstats.abilityName = "Quest";
    }

    public void BuySpell1()
    {
        mainTextAnimation.pushText("You bought Thorns for " + spellCost + " ore");
        bank.PayWood(spellCost);
        // The ability is added to the King as a new component and configured before CheckScripts
        // runs.
        Thorns thornScript = king.AddComponent<Thorns>();

        kingstats.abilityTooltip = "Returns 5 + 2% damage to attackers";
        kingstats.abilityName = "Thorns";
        kingstats.abilityImage = kingspellBtns.transform.GetChild(0).transform.Find("Icon").GetComponent<Image>().sprite;

        thornScript.ReturnValue = 5;
        thornScript.ReturnPercentage = 0.02f;
        kingstats.CheckScripts();

        // The buff is also flagged on the king's buff set.
        kingstats.MyBuffs.ThornsActive = true;
        IsQuestionMarkActive(false);
        boughtSpell = true;
        UpdateCanAffordSpell();
    }

    public void BuySpell2()
    {
        mainTextAnimation.pushText("You bought BounceAttack for " + spellCost + " ore");
        bank.PayWood(spellCost);
        BounceAttack bounceScript = king.AddComponent<BounceAttack>();

        kingstats.abilityTooltip = "Attacks bounce to 3 additional targets, dealing reduced damage per bounce";
        kingstats.abilityName = "Bounce";
        kingstats.abilityImage = kingspellBtns.transform.GetChild(1).transform.Find("Icon").GetComponent<Image>().sprite;

        bounceScript.NrOfBounces = 3;
        bounceScript.JumpRange = 25;
        bounceScript.ReductionPerBounce = 0.3f;
        kingstats.CheckScripts();

        kingstats.MyBuffs.BounceAttack = true;
        IsQuestionMarkActive(false);
        boughtSpell = true;
        UpdateCanAffordSpell();
    }

    public void BuySpell3()
    {
        mainTextAnimation.pushText("You bought Heal for " + spellCost + " ore");
        bank.PayWood(spellCost);
        Heal healScript;
        healScript = king.AddComponent<Heal>();

        kingstats.abilityTooltip = "Your King heals himself for 10000HP, 10 minute cooldown";
        kingstats.abilityName = "Heal";
        kingstats.abilityImage = kingspellBtns.transform.GetChild(2).transform.Find("Icon").GetComponent<Image>().sprite;

        healScript.HealAmount = 10000;
        healScript.Cooldown = 600;

        // The king's first child is taken as the heal effect and switched on before it is handed
        // to the script.
        GameObject healEffect = king.transform.GetChild(0).gameObject;
        healEffect.SetActive(true);
        healScript.TargetEffect = healEffect;
        kingstats.CheckScripts();
        IsQuestionMarkActive(false);
        boughtSpell = true;
        UpdateCanAffordSpell();
    }

    public void BuySpell4()
    {
        mainTextAnimation.pushText("You bought Cone of Fire for " + spellCost + " ore");
        bank.PayWood(spellCost);
        // Unlike the other abilities, this one enables a DamageCone already on the King, so the
        // King must carry one.
        king.GetComponent<DamageCone>().enabled = true;

        kingstats.abilityTooltip = "Sends out a damaging cone towards target, damaging enemies in its way";
        kingstats.abilityName = "Cone of Fire";
        kingstats.abilityImage = kingspellBtns.transform.GetChild(3).transform.Find("Icon").GetComponent<Image>().sprite;

        kingstats.CheckScripts();

        // Each purchase returns to the upgrade panel and, with boughtSpell set, hides the question
        // mark for good.
        IsQuestionMarkActive(false);
        boughtSpell = true;
        UpdateCanAffordSpell();
    }

    /// <summary>
    /// Shows the ability panel only when the question mark is showing and the King was pressed; any
    /// other call shows the upgrade panel.
    /// </summary>
    public void IsQuestionMarkActive(bool pressedKing)
    {
        //Show spell upgrades
        if (largeQuestionMark.activeSelf && pressedKing)
        {
            kingUpgradeBtns.GetComponent<Animator>().SetBool("Activated", false);
            kingspellBtns.GetComponent<Animator>().SetBool("Activated", true);
        }
        else
        {
            kingspellBtns.GetComponent<Animator>().SetBool("Activated", false);
            kingUpgradeBtns.GetComponent<Animator>().SetBool("Activated", true);
        }
    }

    public void UpdateCanAffordSpell()
    {
        if (boughtSpell == false)
        {
            // If can afford, show large question mark, else hide. 
            if (bank.Wood >= spellCost)
            {
                // With 149 ore the mark is hidden; with 150 it is shown.
                largeQuestionMark.SetActive(true);
            }
            else
            {
                largeQuestionMark.SetActive(false);
            }
        }
        else
        {
            largeQuestionMark.SetActive(false);
        }
    }

    public void UpgradeHitpoints()
    {
        if (bank.Wood >= upgradeCost)
        {
            hitpointsIncreases++;
            bank.PayWood(upgradeCost);
            // Each stat purchase also raises income by 3.
            bank.AddIncome(3);
            mainTextAnimation.pushText("You gained " + hitpointsIncrease + " healthpoints for " + upgradeCost + " ore");
            //if at full health, stay at full health
            if (kingstats.Hitpoint == kingstats.MaxHitpoint)
            {
                // Full health stays full: 500/500 with an increase of 100 becomes 600/600, while
                // 400/500 becomes 400/600.
                kingstats.MaxHitpoint += hitpointsIncrease;
                kingstats.Hitpoint = kingstats.MaxHitpoint;

            }
            else
            {
                kingstats.MaxHitpoint += hitpointsIncrease;
            }
            // Checked for equality after the increment, so the 30th purchase disables the button.
            if (hitpointsIncreases == maxUpgrades)
            {
                transform.GetChild(0).GetChild(0).transform.Find("InfoText").GetComponent<Text>().text = "MAXED";
                hitpointsBtn.interactable = false;
            }
        }
        else
            mainTextAnimation.pushText("Not enough ore");
    }

    public void UpgradeHealthReg()
    {
        if (bank.Wood >= upgradeCost)
        {
            hpregIncreases++;
            bank.PayWood(upgradeCost);
            bank.AddIncome(3);
            mainTextAnimation.pushText("You gained " + hpregIncrease + " healtpoints regeneration for " + upgradeCost + " ore");
            // Regeneration and damage simply accumulate, with no adjustment to current health.
            kingstats.HpReg += hpregIncrease;
            if (hpregIncreases == maxUpgrades)
            {
                transform.GetChild(0).GetChild(2).transform.Find("InfoText").GetComponent<Text>().text = "MAXED";
                hpregBtn.interactable = false;

            }
        }
        else
            mainTextAnimation.pushText("Not enough ore");
    }

    public void UpgradeAttackDamage()
    {
        if (bank.Wood >= upgradeCost)
        {
            dmgIncreases++;
            bank.PayWood(upgradeCost);
            bank.AddIncome(3);
            mainTextAnimation.pushText("You gained " + dmgIncrease + " damage for " + upgradeCost + " ore");
            kingstats.BonusDamage += dmgIncrease;
            if (dmgIncreases == maxUpgrades)
            {
                transform.GetChild(0).GetChild(1).transform.Find("InfoText").GetComponent<Text>().text = "MAXED";
                dmgBtn.interactable = false;
            }
        }
        else
            mainTextAnimation.pushText("Not enough ore");
    }

    /// <summary>
    /// Re-checks each button against the current balance, skipping maxed buttons so they stay
    /// disabled; the null check on hitpointsBtn covers calls made before Start has found the
    /// buttons.
    /// </summary>
    public void UpdateCanAffordUpgrade()
    {
        //for all buttons
        if (hitpointsBtn != null)
        {
            if (hitpointsIncreases != maxUpgrades)
            {
                // With 49 ore every unmaxed button is disabled; with 50 they are enabled.
                if (bank.Wood < upgradeCost)
                {
                    hitpointsBtn.interactable = false;
                }
                else
                    hitpointsBtn.interactable = true;
            }

            if (hpregIncreases != maxUpgrades)
            {
                if (bank.Wood < upgradeCost)
                {
                    hpregBtn.interactable = false;
                }
                else
                    hpregBtn.interactable = true;
            }

            if (dmgIncreases != maxUpgrades)
            {
                if (bank.Wood < upgradeCost)
                {
                    dmgBtn.interactable = false;
                }
                else
                    dmgBtn.interactable = true;
            }
        }
    }
}
