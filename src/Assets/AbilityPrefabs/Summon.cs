/*
 * Start finds the object named "portal 1", caches the owner's components and starts
 * SummonSomething, which loops forever. Whenever the owner has a closest minion, the loop holds
 * the owner still for castTime and plays "spell1". It spawns summonObject 5 units behind the owner
 * on z, turns it toward the portal, activates it and waits Cooldown seconds. Without a minion it
 * checks again every 0.1 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Summon : Ability {

    private BaseBehaviour legionnaire;
    private BaseBehaviour unit;
    private Animator ownAnimator;
    private NavMeshAgent ownAgent;

    //which prefab we summon
    [SerializeField]
    [Tooltip("GameObject to summon")]
    protected GameObject summonObject;

    private Vector3 portalPosition;

    private GameObject summon;

    //cooldown between summons
    [SerializeField]
    [Tooltip("Time between summons")]
    protected int cooldown = 10;

    //Time while they stand still while casting
    [SerializeField]
    [Tooltip("Cast time")]
    protected float castTime = 1f;

    // Use this for initialization
    void Start()
    {
        // Clears any coroutines already running on this component so the summon loop starts alone.
        StopAllCoroutines();
        portalPosition = GameObject.Find("portal 1").transform.position;
        legionnaire = gameObject.GetComponent<BaseBehaviour>();
        ownAnimator = gameObject.GetComponent<Animator>();
        ownAgent = gameObject.GetComponent<NavMeshAgent>();
        StartCoroutine(SummonSomething());
    }
    void OnDestroy()
    {
        StopCoroutine(SummonSomething());
    }

    public GameObject SummonObject
    {
        get
        {
            return summonObject;
        }

        set
        {
            summonObject = value;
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

    public float CastTime
    {
        get
        {
            return castTime;
        }

        set
        {
            castTime = value;
        }
    }

    IEnumerator SummonSomething()
    {
        while (true)
        {
            if (legionnaire.closestMinion != null)
            {
                // Started without yielding, so the summon appears at once while the owner stands
                // still in parallel.
                StartCoroutine(StandStillAfterCasting());

                // Sets the owner's time field to its AttackSpeed when a cast begins.
                legionnaire.time = legionnaire.AttackSpeed;

                ownAnimator.SetTrigger("spell1");

                summon = Instantiate(SummonObject, legionnaire.transform.position + new Vector3(0, 0, -5), Quaternion.identity);

                if (summon != null)
                {
                    //Puts summon in spot facing portal
                    summon.transform.LookAt(portalPosition);
                    // Instantiate appends "(Clone)" to the name; copying the prefab's name back
                    // keeps the summon's name identical to the prefab's.
                    summon.name = SummonObject.name;
                    summon.transform.parent = legionnaire.transform.parent;


                    // Activates the summon even if the prefab was saved inactive.
                    summon.SetActive(true);

                    // Example: cooldown 10 and castTime 1 keep the owner still for 1 second, and
                    // the next summon comes no sooner than 10 seconds later.
                    yield return new WaitForSeconds(Cooldown);
                    print("done");
                }
            } else
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    IEnumerator StandStillAfterCasting()
    {
        // shouldWalk is false only for CastTime seconds and is then restored.
        legionnaire.shouldWalk = false;
        yield return new WaitForSeconds(CastTime);
        legionnaire.shouldWalk = true;
    }
}
