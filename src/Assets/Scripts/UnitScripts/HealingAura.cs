/*
 * Raises the health regeneration of its owner and of nearby units by HealPerSecond. Start launches
 * InitAura, which waits 0.1 seconds and spawns the aura visual if the owner has none. It then
 * starts a loop over LegionnairesWithinRange or MinionsWithinRange, chosen by the owner's tag.
 * Every two seconds the loop adds the bonus to each unit whose HealingAura flag is clear and sets
 * the flag. OnDestroy subtracts the bonus again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Heals nearby allies every second for a set amount
/// </summary>
public class HealingAura : Ability
{
    private BaseBehaviour legionnaire;
    private BaseBehaviour unit;
    private GameObject spellEffect;
    
    [SerializeField, Tooltip("Amount healed per second per unit")]
    protected int healPerSecond;

    // Use this for initialization
    void Start()
    {
        legionnaire = GetComponent<BaseBehaviour>();
        StartCoroutine(InitAura());
    }

    //Getter/Setter
    public int HealPerSecond { get => healPerSecond; set => healPerSecond = value; }


    //Coroutines
    IEnumerator InitAura()
    {
        yield return new WaitForSeconds(0.1f);

        // auraInitiated is shared with the other aura scripts, so a unit with several auras gets a
        // single Aura child. If CastEffect is null, no visual is made.
        if (!legionnaire.auraInitiated && CastEffect != null)
        {
            legionnaire.auraInitiated = true;
            spellEffect = Instantiate(CastEffect, gameObject.transform.position + new Vector3(0,0,0.45f), Quaternion.identity);
            spellEffect.transform.SetParent(legionnaire.transform);
            spellEffect.name = "Aura";
        }

        if (gameObject.tag == "Legionnaire")
        {
            StartCoroutine(ApplyLegionnaireAura());
        }
        if (gameObject.tag == "Minion")
        {
            StartCoroutine(ApplyMinionAura());
        }
    }

    IEnumerator ApplyLegionnaireAura()
    {
        //apply constant aura very slow! Tick of 2 seconds between checks

        while (true)
        {
            // The flag stops the bonus from stacking across ticks or from a second healing aura.
            // With HealPerSecond 5, a unit at HpReg 2 goes to 7 once and stays there.
            if (!legionnaire.MyBuffs.HealingAura)
            {
                legionnaire.MyBuffs.HealingAura = true;
                legionnaire.HpReg += HealPerSecond;
            }

            foreach (GameObject x in legionnaire.LegionnairesWithinRange)
            {
                if (x != null)
                {
                    unit = x.GetComponent<BaseBehaviour>();
                    if (!unit.MyBuffs.HealingAura)
                    {
                        unit.HpReg += HealPerSecond;
                        unit.MyBuffs.HealingAura = true;

                    }
                }
            }
            yield return new WaitForSeconds(2);
        }
    }

    IEnumerator ApplyMinionAura()
    {
        //apply constant aura very slow! Tick of 2 seconds between checks
        while (true)
        {
            // Minion owners keep no visual, because it is destroyed at the start of every tick.
            Destroy(spellEffect);

            if (!legionnaire.MyBuffs.HealingAura)
            {
                legionnaire.MyBuffs.HealingAura = true;
                legionnaire.HpReg += HealPerSecond;
            }

            foreach (GameObject x in legionnaire.MinionsWithinRange)
            {
                if (x != null)
                {
                    unit = x.GetComponent<BaseBehaviour>();
                    if (!unit.MyBuffs.HealingAura)
                    {
                        unit.HpReg += HealPerSecond;
                        unit.MyBuffs.HealingAura = true;
                    }
                }
            }
            yield return new WaitForSeconds(2);
        }

    }

    /// <summary>
    /// Removes the owner's bonus and flag first. Then only units still in range whose flag is set
    /// get HealPerSecond taken off and their flag cleared.
    /// </summary>
    void OnDestroy()
    {
        if (legionnaire != null)
        {
            legionnaire.HpReg -= HealPerSecond;
            legionnaire.MyBuffs.HealingAura = false;
        }

        Destroy(spellEffect);
        if (gameObject.tag == "Legionnaire" && legionnaire != null)
        {
            foreach (GameObject x in legionnaire.LegionnairesWithinRange)
            {
                if (x != null && x.GetComponent<BaseBehaviour>().MyBuffs.HealingAura)
                {
                    unit = x.GetComponent<BaseBehaviour>();
                    unit.HpReg -= HealPerSecond;
                    unit.MyBuffs.HealingAura = false;
                }

            }
        }
        else if (gameObject.tag == "Minion" && legionnaire != null)
        {
            foreach (GameObject x in legionnaire.MinionsWithinRange)
            {
                if (x != null && x.GetComponent<BaseBehaviour>().MyBuffs.HealingAura)
                {
                    unit = x.GetComponent<BaseBehaviour>();
                    unit.HpReg -= HealPerSecond;
                    unit.MyBuffs.HealingAura = false;
                }

            }
        }
    }
}
