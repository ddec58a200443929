/*
 * Runs an endless coroutine that waits for the owner's BaseBehaviour to report a closest minion.
 * It then spawns TargetEffect at that minion's position and, once per second for duration ticks,
 * deals magic damage to every collider tagged "Minion" within aoeRange of that fixed point. After
 * the last tick it schedules the effect's removal and waits cooldown seconds before looking again.
 * The coroutine is started in Start, so the BaseBehaviour and Animator it reads must sit on the
 * same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RainOfFire : Ability {

    private GameObject spellEffect;
    private GameObject target;
    private Animator ownAnimator;
    private BaseBehaviour legionnaire;

    //How much damage it does per tick
    [SerializeField]
    protected int damagePerSecond;
    //How long it does damage
    [SerializeField]
    protected int duration;
    //Range of damage application
    [SerializeField]
    protected int aoeRange;
    //How often it can be fired
    [SerializeField]
    protected int cooldown;

    // Use this for initialization
    void Start () {
        legionnaire = GetComponent<BaseBehaviour>();
        ownAnimator = gameObject.GetComponent<Animator>();
        StartCoroutine(CastRainOfFire());
		
        if (spellEffect != null)
            Destroy(spellEffect);
    }
	
    public int DamagePerSecond
    {
        get
        {
            return damagePerSecond;
        }

        set
        {
            damagePerSecond = value;
        }
    }

    public int Duration
    {
        get
        {
            return duration;
        }

        set
        {
            duration = value;
        }
    }

    public int AoeRange
    {
        get
        {
            return aoeRange;
        }

        set
        {
            aoeRange = value;
        }
    }

    public int Cooldown
    {
        get
        {
            return cooldown;
        }

        set
        {
            cooldown = value;
        }
    }

    IEnumerator CastRainOfFire()
    {
        while (true)
        {
            // The target is read once per cast; the damage centre stays at the position captured
            // below even if that minion moves or dies mid-spell.
            target = legionnaire.closestMinion;
            int time = 0;

            if (target != null)
            {
                legionnaire.time = -0.5f;

                Vector3 targetPosition = target.transform.position;

                spellEffect = Instantiate(TargetEffect, targetPosition, TargetEffect.transform.rotation);
                ownAnimator.SetTrigger("spell1");
                //For the duration of the spell, damage affect minions within the area of effect.
                //One tick of damage per second.
                while (Duration > time)
                {
                    // The sphere is queried again on every tick, so minions that walk into the
                    // area after the cast are hit too and those that leave stop taking damage.
                    Collider[] collidersInSphere = Physics.OverlapSphere(targetPosition, AoeRange); //Find all colliders in sphere

                    foreach (Collider myCollider in collidersInSphere)
                    {
                        if (myCollider != null)
                        {
                            if (myCollider.tag == "Minion") //check if the found collider is a minion.
                            {
                                myCollider.gameObject.GetComponent<BaseBehaviour>().OnDamage(DamageType.Magic, DamagePerSecond, gameObject);
                            }
                        }
                    }
                    // Example: duration 5 gives ticks at 0, 1, 2, 3 and 4 seconds, so a minion
                    // that stays inside takes 5 × damagePerSecond; duration 0 or less skips all
                    // damage but still plays the effect and the cooldown.
                    time++;
                    // WaitForSecondsRealtime ignores Time.timeScale, so ticks keep a real-time
                    // one-second pace even when game time is slowed.
                    yield return new WaitForSecondsRealtime(1f);
                }

                // The effect stays visible for 2 seconds after the final tick's wait, then is
                // removed.
                Destroy(spellEffect, 2);
                yield return new WaitForSecondsRealtime(Cooldown);
            } else
            {
                // With no minion in sight, the closest minion is checked again once per real-time
                // second.
                yield return new WaitForSecondsRealtime(1);
            }
        }
    }

    void OnDestroy()
    {
        // Schedules removal of the most recently spawned effect 1.5 seconds after this component
        // is destroyed.
        Destroy(spellEffect, 1.5f);
        StopCoroutine(CastRainOfFire());
    }
}
