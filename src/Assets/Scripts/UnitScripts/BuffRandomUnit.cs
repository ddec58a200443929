/*
 * Periodically gives timed stat buffs to random friendly units or to the caster itself. Awake
 * starts a looping coroutine. After a one-second delay, and unless the caster is frozen, it rolls
 * procChance once for each entry in stats and plays the cast animation on the first success. Each
 * successful stat goes to a random unit's Buff coroutine with the matching entry of amount. After
 * each pass it waits cooldown seconds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// buff random target(s) around the unit
/// </summary>
public class BuffRandomUnit : Ability
{
    private BaseBehaviour legionnaire;
    private Animator ownAnim;

    [SerializeField, Tooltip("Chance of occuring"), Range(0, 1)]
    protected float procChance;

    [SerializeField, Tooltip("Which stat to buff")]
    protected string[] stats;

    [SerializeField, Tooltip("For how long is buff active?")]
    protected int duration;

    /// <summary>
    /// Read in parallel with stats, so it needs at least as many entries.
    /// </summary>
    [SerializeField, Tooltip("buff amount to target")]
    protected float[] amount;

    [SerializeField, Tooltip("The time it takes between casting")]
    protected float cooldown = 10f;

    private void Awake()
    {
        legionnaire = gameObject.GetComponent<BaseBehaviour>();
        ownAnim = gameObject.GetComponent<Animator>();
        StartCoroutine("BuffRandomFriendlyTarget");
    }

    public float Cooldown { get => cooldown; set => cooldown = value; }

    IEnumerator BuffRandomFriendlyTarget()
    {
        //Init delay
        yield return new WaitForSeconds(1f);

        while (true)
        {
            if (!legionnaire.Froozen)
            {
                BaseBehaviour target = legionnaire;
                bool didAnim = false;

                int i = 0;
                while (i < stats.Length)
                {
                    float chance = Random.Range(0f, 1f);

                    if (chance < procChance)
                    {
                        if (!didAnim)
                        {
                            ownAnim.SetTrigger("spell2");
                            didAnim = true;
                        }

                        int current = i;
                        while (i == current)
                        {
                            // Integer Range excludes its upper bound. With 3 units in range the
                            // draw is 0 to 3, and the extra value 3 picks the caster.
                            int randomTarget = Random.Range(0, legionnaire.LegionnairesWithinRange.Count + 1);

                            if (randomTarget == legionnaire.LegionnairesWithinRange.Count)
                            {
                                target = legionnaire;
                            }
                            else
                            {
                                target = legionnaire.LegionnairesWithinRange[randomTarget].
                                    GetComponent<BaseBehaviour>();
                            }

                            // The target may already carry this kind of buff, or the stat may be
                            // something other than MovementSpeed, AttackSpeed or HealthReg. In
                            // either case i stays unchanged, and after one real second another
                            // target is drawn for the same stat.
                            if (stats[i] == "MovementSpeed" && !target.MyBuffs.MSBuffActive)
                            {
                                StartCoroutine(target.Buff(duration, amount[i], DamageType.Chaos, stats[i],gameObject));
                                i++;
                            }
                            else if (stats[i] == "AttackSpeed" && !target.MyBuffs.ASBuffActive)
                            {
                                StartCoroutine(target.Buff(duration, amount[i], DamageType.Chaos, stats[i],gameObject));
                                i++;
                            }
                            else if (stats[i] == "HealthReg" && !target.MyBuffs.HealthRegBuff)
                            {
                                StartCoroutine(target.Buff(duration, amount[i], DamageType.Chaos, stats[i], gameObject));
                                i++;
                            }
                            yield return new WaitForSecondsRealtime(1);
                        }
                    }
                    else
                    {
                        i++;
                    }
                }
                // Realtime waits ignore Time.timeScale, unlike the scaled start delay.
                yield return new WaitForSecondsRealtime(cooldown);
                didAnim = false;
            }
            else
            {
                // While frozen, the caster checks again every second instead of casting.
                yield return new WaitForSecondsRealtime(1f);
            }
        }
    }
}
