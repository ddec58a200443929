/*
 * Raises a summon from fallen legionnaires while an enemy minion is present. Awake finds GameFlow
 * and the portal, then starts SummonSomething. That loop scans GameFlow's DeadLegionnaires for an
 * unused corpse, holds the caster still for CastTime, and spawns SummonObject five units back
 * along world z, facing the portal. The summon lives 15 seconds, and the loop then waits Cooldown.
 * OnDestroy destroys every object the component recorded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/*
 * CLASS: IN DEVELOPMENT
 * DESC:
 *		- Summons undead minions (Shaman)
 */
public class Necromancy : Ability 
{
	private BaseBehaviour myBaseBehaviour;
    private Animator myAnimator;

    private Vector3 portalPosition;
    /// <summary>
    /// Holds both the corpses already used and the summons made from them. This way each corpse is
    /// raised only once, and OnDestroy removes both kinds.
    /// </summary>
    private List<GameObject> AlreadySummoned;
    private GameFlowScript gameFlow;

    // Variables to put in the inspector ( This because we then can make item to summon specific mobs )
    [SerializeField]
    [Tooltip("GameObject to summon")]
    protected GameObject summonObject;
    [SerializeField]
    [Tooltip("Time between summons")]
    protected int cooldown;
    [SerializeField]
    [Tooltip("Cast time")]
    protected float castTime = 1f;

    // Setup
    private void Awake()
    {
        StopAllCoroutines();
        gameFlow = GameObject.Find("GameFlow").GetComponent<GameFlowScript>();
        AlreadySummoned = new List<GameObject>();
        portalPosition = GameObject.Find("portal 1").transform.position;
        myBaseBehaviour = gameObject.GetComponent<BaseBehaviour>();
        myAnimator = gameObject.GetComponent<Animator>();
        StartCoroutine(SummonSomething());
    }


    private void OnDestroy() {
        foreach (GameObject summon in AlreadySummoned) {
            Destroy(summon);
        }
        StopCoroutine(SummonSomething());
    }

    public GameObject SummonObject
    {
        get { return summonObject; }
        set { summonObject = value; }
    }

    public int Cooldown
    {
        get { return cooldown; }
        set { cooldown = value; }
    }

    public float CastTime
    {
        get { return castTime; }
        set { castTime = value; }
    }

    private IEnumerator SummonSomething()
    {

        while (true)
        {

            if (myBaseBehaviour.closestMinion != null)
            {

                foreach (GameObject deadLegionnaire in gameFlow.DeadLegionnaires)
                {
                    // Summons are named after SummonObject, so this name check keeps a summon in
                    // the list from being treated as a corpse. The caster itself is also excluded.
                    if (deadLegionnaire != null && deadLegionnaire.name != SummonObject.name && deadLegionnaire != gameObject && !AlreadySummoned.Contains(deadLegionnaire))
                    {
                        AlreadySummoned.Add(deadLegionnaire);
                        StartCoroutine(StandStillAfterCasting());
                        myBaseBehaviour.time = myBaseBehaviour.AttackSpeed;
                        myAnimator.SetTrigger("spell1");

                        GameObject summon = Instantiate(SummonObject, deadLegionnaire.transform.position + new Vector3(0, 0, -5), Quaternion.identity);
                        if (summon != null)
                        {
                            summon.transform.LookAt(portalPosition);
                            summon.name = SummonObject.name;
                            summon.transform.SetParent(myBaseBehaviour.transform.parent);
                            summon.SetActive(true);
                            AlreadySummoned.Add(summon);
                            Destroy(summon, 15);
                            yield return new WaitForSeconds(Cooldown);
                        }
                        // Stops after one corpse per pass. Resuming this foreach after the
                        // Cooldown wait would throw if DeadLegionnaires had changed in the
                        // meantime, as MindControl clears it.
                        break;
                    }
                }
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Holds the caster in place through shouldWalk for CastTime seconds of scaled time.
    /// </summary>
    private IEnumerator StandStillAfterCasting() {
        myBaseBehaviour.shouldWalk = false;
        yield return new WaitForSeconds(CastTime);
        myBaseBehaviour.shouldWalk = true;
    }
}
