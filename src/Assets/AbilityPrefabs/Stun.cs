/*
 * applyStun is a coroutine the caller starts with a target transform. When no stun from this
 * component is active it rolls against stunChance. On success it freezes the target, stops its
 * walk animation and clears its NavMeshAgent path. It then waits stunDuration and unfreezes the
 * target if it still exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Stun : Ability
{

    private BaseBehaviour legionnaire;

    //How long the stun lasts
    [SerializeField]
    [Range(0, 5)]
    [Tooltip("Seconds the stun lasts")]
    protected float stunDuration;
    //Chance to stun the target
    [SerializeField]
    [Range(0, 1)]
    [Tooltip("Chance to stun the target")]
    protected float stunChance;
    //Stun animation that will be spawned.
    [SerializeField]
    [Tooltip("Stun animation")]
    protected GameObject stunAnimation;

    /// <summary>
    /// Limits each component to one running stun; set before the freeze and cleared after the wait.
    /// </summary>
    private bool alreadyStunned;
    private GameObject stunAnimationClone;

    public IEnumerator applyStun(Transform target)
    {
        if (alreadyStunned == false)
        {
            float chance = Random.Range(0f, 1f);

            // The roll is inclusive on both ends: stunChance 0.3 stuns on roughly 30% of calls.
            if (chance <= stunChance)
            {
                alreadyStunned = true;
                if (stunAnimation != null)
                {
                    stunAnimationClone = Instantiate(stunAnimation, target.position, Quaternion.identity);
                    Destroy(stunAnimationClone, stunDuration);
                }

                legionnaire = gameObject.GetComponent<BaseBehaviour>();
                target.GetComponent<BaseBehaviour>().Froozen = true;
                target.GetComponent<Animator>().SetBool("walk", false);
                // The target must carry BaseBehaviour, Animator and NavMeshAgent, since each is
                // used without a null check.
                if (target.GetComponent<NavMeshAgent>().enabled)
                {
                    target.GetComponent<NavMeshAgent>().ResetPath();
                }
                yield return new WaitForSeconds(stunDuration);

                // The target may be destroyed during the wait; Unity's null comparison then skips
                // the unfreeze.
                if (target != null)
                {
                    target.GetComponent<BaseBehaviour>().Froozen = false;
                }
                alreadyStunned = false;
            }
        } else
        {
            yield return null;
        }
    }
}
