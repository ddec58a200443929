/*
 * Gives a unit a chance, on each call, to spawn a weaker copy of a configured unit in front of
 * itself. Awake caches the position of the scene object named portal 1. summonUnit rolls once,
 * then instantiates unitToSummon, scales its stats and places it in the caster's hierarchy.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Gives this unit a chance to summon another unit
/// </summary>
public class ChanceOnHitSummon : Ability
{
    private BaseBehaviour legionnaire;
    private BaseBehaviour summonBaseBehaviour;
    private Animator ownAnimator;
    private NavMeshAgent ownAgent;
    private Vector3 portalPosition;
    private GameObject summon;


    [SerializeField]
    private GameObject unitToSummon;

    [SerializeField, Tooltip("Chance to summon per attack"), Range(0, 1)]
    protected float chanceOnHit = 0.1f;

    [SerializeField, Tooltip("HP multiplier"), Range(0, 1)]
    protected float healtpointPercentage = 0.5f;

    [SerializeField, Tooltip("Damage multiplier"), Range(0, 1)]
    protected float damagePercentage = 0.5f;


    private void Awake()
    {
        portalPosition = GameObject.Find("portal 1").transform.position;
        legionnaire = gameObject.GetComponent<BaseBehaviour>();
        ownAnimator = gameObject.GetComponent<Animator>();
        ownAgent = gameObject.GetComponent<NavMeshAgent>();
    }

    public void summonUnit()
    {
        float x = Random.Range(0f, 1f);
        if(x <= chanceOnHit)
        {
            ownAnimator.SetTrigger("spell1");
            summon = Instantiate(unitToSummon, legionnaire.transform.position + legionnaire.transform.forward, Quaternion.identity);
            if (summon != null)
            {
                summonBaseBehaviour = summon.GetComponent<BaseBehaviour>();
                // Multipliers apply to the new instance. A prefab with 200 MaxHitpoint and
                // healtpointPercentage 0.5 spawns with 100.
                summonBaseBehaviour.MaxHitpoint = summonBaseBehaviour.MaxHitpoint * healtpointPercentage;
                summonBaseBehaviour.BaseDamage = summonBaseBehaviour.BaseDamage * damagePercentage;
                summon.transform.LookAt(portalPosition);
                // Instantiate adds a (Clone) suffix to copies, so the prefab's name is restored
                // here.
                summon.name = unitToSummon.name;
                // The summon takes the caster's parent and scale, and it is activated only after
                // all of this is set.
                summon.transform.SetParent(legionnaire.transform.parent);
                summon.transform.localScale = legionnaire.transform.localScale;
                summon.SetActive(true);
            }
        }
    }
}
