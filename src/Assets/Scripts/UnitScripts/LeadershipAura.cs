/*
 * Adds a share of base damage as bonus damage to its owner and to nearby units. Start launches
 * InitAura, which waits 0.1 seconds, spawns the aura visual if the owner has none, and starts the
 * Legionnaire or Minion loop according to the owner's tag. Each loop runs every two seconds of
 * real time and gives the bonus once to every unit whose LeadershipAura flag is clear. OnDestroy
 * takes the bonus back from flagged units still in range.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// Gives units with in range an increased damage effect. Only one instance can be applied to a certain target at any given time.
/// Damage modifier does not update, thus the unit may not be affected until leaving and entering
/// </summary>
public class LeadershipAura : Ability
{
    private BaseBehaviour legionnaire;
    private BaseBehaviour unit;
    private GameObject spellEffect;

    [SerializeField, Range(0, 1)]
    protected float auramodifier;

    // Use this for initialization
    void Start()
    {
        legionnaire = GetComponent<BaseBehaviour>();
        StartCoroutine(InitAura());
    }

    //Coroutines
    IEnumerator InitAura()
    {
        yield return new WaitForSeconds(0.1f);

        // auraInitiated is shared with the other aura scripts, so only the first one to reach this
        // point creates the Aura child.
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
            if (!legionnaire.MyBuffs.LeadershipAura)
            {
                // The bonus is computed from the unit's current BaseDamage. BaseDamage 40 with
                // auramodifier 0.25 adds 10 to BonusDamage.
                legionnaire.BonusDamage += legionnaire.BaseDamage * auramodifier;
                legionnaire.MyBuffs.LeadershipAura = true;
            }

            foreach (GameObject x in legionnaire.LegionnairesWithinRange)
            {
                if (x != null)
                {
                    unit = x.GetComponent<BaseBehaviour>();

                    // The flag is checked first, so repeat ticks and other leadership auras add
                    // nothing to a unit that already has the bonus.
                    if (!unit.MyBuffs.LeadershipAura)
                    {
                        unit.BonusDamage += unit.BaseDamage * auramodifier;
                        unit.MyBuffs.LeadershipAura = true;
                    }
                }
            }
            // The wait is in real time, so the tick rate ignores Time.timeScale.
            yield return new WaitForSecondsRealtime(2);
        }
    }

    IEnumerator ApplyMinionAura()
    {
        //apply constant aura very slow! Tick of 2 seconds between checks

        while (true)
        {
                     
            if (!legionnaire.MyBuffs.LeadershipAura)
            {
                legionnaire.BonusDamage += legionnaire.BaseDamage * auramodifier;
                legionnaire.MyBuffs.LeadershipAura = true;
            }

            // Minion owners follow the same rules over MinionsWithinRange and keep their visual.
            foreach (GameObject x in legionnaire.MinionsWithinRange)
            {
                if (x != null)
                {
                    unit = x.GetComponent<BaseBehaviour>();

                    if (!unit.MyBuffs.LeadershipAura)
                    {
                        unit.BonusDamage += unit.BaseDamage * auramodifier;
                        unit.MyBuffs.LeadershipAura = true;
                    }
                }
            }
            yield return new WaitForSecondsRealtime(2);
        }

    }

    /// <summary>
    /// Removal recomputes BaseDamage times auramodifier. It takes off exactly what was added only
    /// if BaseDamage has not changed since. The visual is destroyed whatever the tag.
    /// </summary>
    void OnDestroy()
    {
        Destroy(spellEffect);
        if (gameObject.tag == "Legionnaire" && legionnaire != null)
        {
            foreach (GameObject x in legionnaire.LegionnairesWithinRange)
            {
                if (x != null && x.GetComponent<BaseBehaviour>().MyBuffs.LeadershipAura)
                {
                    unit = x.GetComponent<BaseBehaviour>();
                    unit.BonusDamage -= unit.BaseDamage * auramodifier;
                    unit.MyBuffs.LeadershipAura = false;
                }
            }
        }
        else if (gameObject.tag == "Minion" && legionnaire != null)
        {
            foreach (GameObject x in legionnaire.MinionsWithinRange)
            {
                if (x != null && x.GetComponent<BaseBehaviour>().MyBuffs.LeadershipAura)
                {
                    unit = x.GetComponent<BaseBehaviour>();
                    unit.BonusDamage -= unit.BaseDamage * auramodifier;
                    unit.MyBuffs.LeadershipAura = false;
                }
            }
        }
    }
}
