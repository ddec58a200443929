/*
 * Lets a unit sometimes speed up its own attacks. Each call to BuffAttackSpeed rolls once. On
 * success it plays spell1 and starts the owner's AttackSpeed Buff coroutine for buffDuration with
 * attackspeedMultiplier.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The unit has a chance to buff it's attackspeed for duration on each attack
/// </summary>
public class ChanceOnHitAttackspeed : Ability
{
    private BaseBehaviour legionnaire;
    private Animator ownAnimator;
    private NavMeshAgent ownAgent;
    private Vector3 portalPosition;
    private GameObject summon;
        
    [SerializeField, Tooltip("Chance to gain buff per attack"), Range(0, 1)]
    protected float chanceOnHit = 0.1f;

    [SerializeField, Tooltip("Attackspeed multiplier"), Range(0, 1)]
    protected float attackspeedMultiplier = 0.5f;

    [SerializeField, Tooltip("The duration of the buff")]
    protected int buffDuration = 10;

    void Awake()
    {
        legionnaire = gameObject.GetComponent<BaseBehaviour>();
        ownAnimator = gameObject.GetComponent<Animator>();
        ownAgent = gameObject.GetComponent<NavMeshAgent>();
    }

    public void BuffAttackSpeed()
    {
        float x = Random.Range(0f, 1f);
        // The comparison is inclusive. With chanceOnHit 0.1, rolls from 0 to 0.1 succeed, about
        // one call in ten.
        if (x <= chanceOnHit)
        {
            ownAnimator.SetTrigger("spell1");
            StartCoroutine(legionnaire.Buff(buffDuration, attackspeedMultiplier, legionnaire.DamageType, "AttackSpeed", legionnaire.gameObject));
        }
    }
}
