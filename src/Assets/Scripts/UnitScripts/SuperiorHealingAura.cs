/*
 * Raises the health regeneration of its owner and of nearby units by HealPerSecond. It uses its
 * own SuperiorHealingAura flag, so it adds on top of the ordinary healing aura. Start launches
 * InitAura, which waits 0.1 seconds, spawns the shared aura visual if the owner has none, and
 * starts the Legionnaire or Minion loop by tag. Each loop ticks every two seconds of real time.
 * OnDestroy removes the bonus from the owner and from flagged units still in range.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Heals nearby allies every second for a set amount
/// </summary>
public class SuperiorHealingAura : Ability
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

        // Only the first aura script on a unit to reach this point creates the Aura child, since
        // auraInitiated is shared.
        if (!legionnaire.auraInitiated && CastEffect != null)
        {
            legionnaire.auraInitiated = true;
            spellEffect = Instantiate(CastEffect, gameObject.transform.position + new Vector3(0, 0, 0.45f), Quaternion.identity);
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
            // The flag is set together with the bonus, so a unit receives HealPerSecond once
            // however many ticks pass. HpReg 1 with HealPerSecond 8 becomes 9 and stays 9.
            if (!legionnaire.MyBuffs.SuperiorHealingAura)
            {
                legionnaire.MyBuffs.SuperiorHealingAura = true;
                legionnaire.HpReg += HealPerSecond;
            }

            foreach (GameObject x in legionnaire.LegionnairesWithinRange)
            {

            if (x != null)
                {
                    unit = x.GetComponent<BaseBehaviour>();
                    if (!unit.MyBuffs.SuperiorHealingAura)
                    {
                        unit.HpReg += HealPerSecond;
                        unit.MyBuffs.SuperiorHealingAura = true;
                    }
                }
            
            }
            yield return new WaitForSecondsRealtime(2);
        }

    }

    IEnumerator ApplyMinionAura()
    {
        //apply constant aura very slow! Tick of 2 seconds between checks

        while (true)
        {
          
            // A minion owner keeps its visual here, since this loop never destroys it.
            if (!legionnaire.MyBuffs.SuperiorHealingAura)
            {
                legionnaire.MyBuffs.SuperiorHealingAura = true;
                legionnaire.HpReg += HealPerSecond;
            }

            foreach (GameObject x in legionnaire.MinionsWithinRange)
            {
                if (x != null)
                {
                    unit = x.GetComponent<BaseBehaviour>();
                    if (!unit.MyBuffs.SuperiorHealingAura)
                    {
                        unit.HpReg += HealPerSecond;
                        unit.MyBuffs.SuperiorHealingAura = true;
                    }
                }
            }
            yield return new WaitForSecondsRealtime(2);
        }
    }

    void OnDestroy()
    {
        Destroy(spellEffect);
        // The visual is always destroyed. Without the owner's BaseBehaviour there is nothing to
        // undo, so the rest is skipped.
        if (legionnaire == null)
        {
            return;
        }
        // The owner's bonus is taken off before the units in range are handled.
        legionnaire.HpReg -= HealPerSecond;
        legionnaire.MyBuffs.SuperiorHealingAura = false;
        if (gameObject.tag == "Legionnaire")
        {
            foreach (GameObject x in legionnaire.LegionnairesWithinRange)
            {
                // Only units still in range with the flag set get HealPerSecond taken off.
                // Clearing the flag lets a superior aura apply to them again.
                if (x != null && x.GetComponent<BaseBehaviour>().MyBuffs.SuperiorHealingAura)
                {
                    unit = x.GetComponent<BaseBehaviour>();
                    unit.HpReg -= HealPerSecond;
                    unit.MyBuffs.SuperiorHealingAura = false;
                }
            }
        }
        else if (gameObject.tag == "Minion")
        {
            foreach (GameObject x in legionnaire.MinionsWithinRange)
            {

                if (x != null && x.GetComponent<BaseBehaviour>().MyBuffs.SuperiorHealingAura)
                {
                    unit = x.GetComponent<BaseBehaviour>();
                    unit.HpReg -= HealPerSecond;
                    unit.MyBuffs.SuperiorHealingAura = false;
                }
            }
        }
    }
}
