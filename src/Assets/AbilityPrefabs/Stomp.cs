/*
 * applyStuns starts a delayed check: after 0.3 seconds, if no stomp is active, it rolls against
 * chanceToStomp. On success it plays "spell1", spawns the stomp effect, and hits colliders within
 * stompRadius that carry the opposing tag: "Minion" when this object is tagged "Legionnaire",
 * "Legionnaire" when it is tagged "Minion". Each victim takes Chaos damage, is frozen and has its
 * walk animation and navigation path cleared. Each victim also gets its own coroutine that
 * unfreezes it and clears alreadyStomped after stompDuration. An object with any other tag rolls
 * and animates but hits nobody.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Stomp : Ability
{
    //temp who we're stomping
    BaseBehaviour baseBehaviour;

    //how long the stun lasts
    [SerializeField]
    [Tooltip("Seconds the stun lasts")]
    protected float stompDuration;
    //chance each attack to stun the target
    [SerializeField]
    [Range(0, 1)]
    [Tooltip("Chance to stomp")]
    protected float chanceToStomp;
    //monster-specific radius for the stomp
    [SerializeField]
    [Tooltip("Stomp radius")]
    protected float stompRadius;
    //damage dealt by the stomp
    [SerializeField]
    [Tooltip("Stomp damage")]
    protected float stompDamage;
    //model-specific animation for the stun
    [SerializeField]
    [Tooltip("Stun animation")]
    protected GameObject stunAnimation;
    //model-specific animation for the stomp
    [SerializeField]
    [Tooltip("Stomp animation")]
    protected GameObject stompAnimation;

    /// <summary>
    /// Blocks new stomps while a previous stomp's freezes are running; it is set when a victim is
    /// hit and cleared by the unfreeze coroutines.
    /// </summary>
    private bool alreadyStomped = false;

    private GameObject stunAnimationClone;
    private GameObject stompAnimationClone;
    private Animator legionnaireAnim;

    /// <summary>
    /// Shared buffer that is overwritten by each stomp's sphere query.
    /// </summary>
    private Collider[] collidersInSphere;

    public float StompDuration
    {
        get
        {
            return stompDuration;
        }

        set
        {
            stompDuration = value;
        }
    }

    public float ChanceToStomp
    {
        get
        {
            return chanceToStomp;
        }

        set
        {
            chanceToStomp = value;
        }
    }

    public float StompRadius
    {
        get
        {
            return stompRadius;
        }

        set
        {
            stompRadius = value;
        }
    }

    public float StompDamage
    {
        get
        {
            return stompDamage;
        }

        set
        {
            stompDamage = value;
        }
    }

    //We're using start because we need everything to be loaded before we try to stomp.
    void Start()
    {
        // The Animator is cached only here, so waitALittle relies on Start having run before
        // applyStuns is called.
        legionnaireAnim = GetComponent<Animator>();
    }

    IEnumerator waitALittle()
    {
        yield return new WaitForSeconds(0.3f);

        if (alreadyStomped == false)
        {
            // Both ends are inclusive: with chanceToStomp 0.25 the stomp fires when the roll is at
            // most 0.25, about a quarter of attempts; 1 always fires.
            float chance = Random.Range(0f, 1f);

            if (chance <= chanceToStomp)
            {
                legionnaireAnim.SetTrigger("spell1");

                GetComponent<BaseBehaviour>().time = 0f;

                if (stompAnimation != null)
                {
                    stompAnimationClone = Instantiate(stompAnimation, transform.position, Quaternion.identity);
                    // The stomp effect lasts exactly as long as the stun it causes.
                    Destroy(stompAnimationClone, stompDuration);
                }

                if (gameObject.tag == "Legionnaire")
                {
                    collidersInSphere = Physics.OverlapSphere(transform.position, stompRadius);
                    foreach (Collider col in collidersInSphere) {
                        // The component is read before the tag check but used only when the tag
                        // matches.
                        baseBehaviour = col.GetComponent<BaseBehaviour>();
                        if (col.tag == "Minion")
                        {

                            if (stunAnimation != null)
                            {
                                // The stun effect floats two units above the victim along its up
                                // axis and keeps the prefab's rotation; the Minion branch below
                                // uses identity rotation instead.
                                stunAnimationClone = Instantiate(stunAnimation, col.transform.position + col.transform.up * 2, stunAnimation.transform.rotation);
                                Destroy(stunAnimationClone, stompDuration);
                            }

                            baseBehaviour.OnDamage(DamageType.Chaos, stompDamage, gameObject);

                            baseBehaviour.Froozen = true;
                            col.GetComponent<Animator>().SetBool("walk", false);

                            // Animator and NavMeshAgent are fetched without null checks, so every
                            // matching victim must carry both; ResetPath runs only while the agent
                            // is enabled.
                            if (col.GetComponent<NavMeshAgent>().enabled)
                            {
                                col.GetComponent<NavMeshAgent>().ResetPath();
                            }

                            alreadyStomped = true;
                            // One coroutine per victim, each holding its own victim reference, so
                            // all victims unfreeze after the same delay.
                            StartCoroutine(waitBeforeUnFreeze(baseBehaviour));
                        }
                    }
                } else if (gameObject.tag == "Minion")
                {                
                    collidersInSphere = Physics.OverlapSphere(transform.position, stompRadius);
                    foreach (Collider col in collidersInSphere)
                    {
                        baseBehaviour = col.GetComponent<BaseBehaviour>();
                        if (col.tag == "Legionnaire")
                        {

                            if (stunAnimation != null)
                            {
                                stunAnimationClone = Instantiate(stunAnimation, col.transform.position + col.transform.up * 2, Quaternion.identity);

                                Destroy(stunAnimationClone, stompDuration);
                            }
                            
                            baseBehaviour.OnDamage(DamageType.Chaos, stompDamage, gameObject);

                            baseBehaviour.Froozen = true;
                            col.GetComponent<Animator>().SetBool("walk", false);

                            if (col.GetComponent<NavMeshAgent>().enabled)
                            {
                                col.GetComponent<NavMeshAgent>().ResetPath();
                            }

                            alreadyStomped = true;
                            StartCoroutine(waitBeforeUnFreeze(baseBehaviour));
                        }
                    }
                }
            }
        }
    }

    public void applyStuns() {
        StartCoroutine(waitALittle());
    }

    /// <summary>
    /// Waits stompDuration, unfreezes this victim and reopens the component for the next stomp.
    /// </summary>
    IEnumerator waitBeforeUnFreeze(BaseBehaviour target)
    {
        yield return new WaitForSeconds(stompDuration);
        target.Froozen = false;
        alreadyStomped = false;
    }
}
