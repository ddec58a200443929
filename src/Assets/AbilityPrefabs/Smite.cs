/*
 * Awake starts a loop that, whenever the owner has a closest minion, plays "spell1" or "spell2" at
 * random and waits 0.3 seconds. It then spawns TargetEffect on that minion and deals Damage as
 * magic damage, then waits Cooldown seconds of scaled game time. With no minion it waits a random
 * 2 to 5 seconds before checking again.
 */
using System.Collections;
using UnityEngine;

public class Smite : Ability {
    //target
    private BaseBehaviour legionnaire;
    private Animator ownAnimator;
    private GameObject spellEffect;

    //cooldown
    [SerializeField]
    protected int cooldown;
    //damage
    [SerializeField]
    protected float damage;

    // Use this for initialization
    void Awake () {
        //ability owning legionnaire
        legionnaire = GetComponent<BaseBehaviour>();
        ownAnimator = GetComponent<Animator>();
        //start apply
        StartCoroutine(applySmite());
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

    public float Damage
    {
        get
        {
            return damage;
        }

        set
        {
            damage = value;
        }
    }

    //iterate while to always find a new target
    IEnumerator applySmite()
    {
        while (true)
        {
            if (legionnaire.closestMinion != null)
            {
                legionnaire.time = -0.5f;

                BaseBehaviour target = legionnaire.closestMinion.GetComponent<BaseBehaviour>();

                // The integer overload of Random.Range excludes its upper bound, so randomSpell is
                // 1 or 2, never 3.
                int randomSpell = Random.Range(1, 3);
                ownAnimator.SetTrigger("spell" + randomSpell);

                yield return new WaitForSeconds(0.3f);

                // The target was taken before the 0.3 second wait, so this check skips the hit
                // when the minion was destroyed meanwhile or has no BaseBehaviour.
                if (target != null)
                {
                    spellEffect = Instantiate(TargetEffect, target.transform.position, Quaternion.identity);
                    target.OnDamage(DamageType.Magic, Damage, gameObject);
                    Destroy(spellEffect, 0.5f);
                }

                yield return new WaitForSeconds(Cooldown);
            } else
            {
                // The float overload includes both ends, so idle waits fall anywhere from 2 to 5
                // seconds.
                yield return new WaitForSeconds(Random.Range(2f, 5f));
            }
        }
    }

}
