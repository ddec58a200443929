/*
 * Uses the same target choice and healing rules as GreaterHeal, without the regeneration boost. A
 * loop started in Start instantly heals the living ally in range with the lowest health fraction,
 * or the caster, then waits Cooldown. Its waits use scaled time, so they pause with
 * Time.timeScale, and nothing is cast while the caster is Froozen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;




/*
 * CLASS: IN DEVELOPMENT
 * DESC:
 *		- Heals alive allies (Priest)
 */
public class Heal : Ability 
{

	// Legionnaires stuff
	private BaseBehaviour legionnaire;
    private BaseBehaviour unit;
    private Animator ownAnimator;
    private GameObject tarEffect;
    [SerializeField]
    [Tooltip("Amount healed")]
	protected float healAmount= 10;
	[SerializeField]
    [Tooltip("The time it takes between casting")]
	protected float cooldown = 10;

    //Setup
    public float HealAmount
	{
		get {return healAmount; }
		set {healAmount = value; }
	}

	public float Cooldown
	{
		get {return cooldown; }
		set {cooldown = value; }
	}


    private void Start()
	{
		legionnaire = gameObject.GetComponent<BaseBehaviour>();
        ownAnimator = gameObject.GetComponent<Animator>();
        StartCoroutine(HealTarget());
	}

	private IEnumerator HealTarget()
	{
        // The first pass runs 0.2 seconds after Start.
        yield return new WaitForSeconds(0.2f);


        while (true)
        {

            if (!legionnaire.Froozen) {
                // main target
                BaseBehaviour target = legionnaire;

                // finds the lowest health percentage in other legionnaires in range
                foreach (GameObject t in legionnaire.LegionnairesWithinRange)
                {
                    if (t != null)
                    {
                        unit = t.GetComponent<BaseBehaviour>();

                        // A lower fraction wins, so 30/100 is chosen over 40/50. Allies at 0
                        // Hitpoint or below are never chosen, though the caster is the starting
                        // candidate whatever its health.
                        if (unit.Hitpoint / unit.MaxHitpoint < target.Hitpoint / target.MaxHitpoint && unit.Hitpoint > 0)
                        {
                            target = unit;
                        }
                    }
                }
                // legionnaire will first heal itself and them heal an ally

                // only heals the target when it misses health
                if (target.Hitpoint < target.MaxHitpoint)
                {
                    // Heals only if the legionnaire won't overheal & if the target is below 25% of life it heals that target
                    if (target.Hitpoint + HealAmount < target.MaxHitpoint || target.Hitpoint / target.MaxHitpoint < 0.25f)
                    {
                        if (!target.alreadyDiedOnce)
                        {
                            // If the full heal fits below MaxHitpoint, it is applied through
                            // OnDamage as negative Chaos damage. Otherwise the target must be
                            // under 25% health and is topped up to exactly MaxHitpoint.
                            if (target.Hitpoint + HealAmount < target.MaxHitpoint)
                            {
                                target.OnDamage(DamageType.Chaos, HealAmount * -1f, gameObject);
                            }
                            else
                            {
                                target.Hitpoint = target.MaxHitpoint;
                            }
                            // Random.Range with ints excludes the upper bound, so this picks
                            // spell1 or spell2.
                            int randomSpell = UnityEngine.Random.Range(1, 3);
                            ownAnimator.SetTrigger("spell" + randomSpell);
                            legionnaire.time = -0.5f;
                            tarEffect = Instantiate(TargetEffect, target.transform.position + new Vector3(0, 1f, 0), Quaternion.identity);
                            Destroy(tarEffect, 1.5f);
                            yield return new WaitForSeconds(cooldown);
                            continue;
                        }
                    }
                }
                yield return new WaitForSeconds(1f);
            } else {
                // While frozen, the loop only polls every 1.5 seconds.
                yield return new WaitForSeconds(1.5f);
            }
        }
	}
}
