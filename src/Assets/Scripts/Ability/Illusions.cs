/*
 * On a successful roll, clones the whole unit as a weaker copy that fights beside it.
 * summonIllusion rolls against chanceOnHit, then instantiates this GameObject five units back
 * along world z. It scales down the copy's MaxHitpoint and BaseDamage, turns it toward the portal
 * found in Awake, and places it under the same parent.
 */
using UnityEngine;
using UnityEngine.AI;

public class Illusions : Ability
{


    private BaseBehaviour legionnaire;
    private BaseBehaviour illussionBaseBehaviour;
    private BaseBehaviour unit;
    private Animator ownAnimator;
    private NavMeshAgent ownAgent;
    private Vector3 portalPosition;
    private GameObject illusion;

    [SerializeField]
    [Tooltip("Chance to summon illusion per attack")]
    [Range(0, 1)]
    protected float chanceOnHit = 0.1f;
    [SerializeField]
    [Tooltip("HP multiplier")]
    [Range(0, 1)]
    protected float healtpointPercentage = 0.5f;
    [SerializeField]
    [Tooltip("Damage multiplier")]
    [Range(0, 1)]
    protected float damagePercentage = 0.5f;
    [SerializeField]
    [Tooltip("How many illusion to summon")]
    [Range(1, 5)]
    protected int illusionAmmount = 1;

    private void Awake()
    {
        // Awake needs an object named "portal 1" in the scene; without one, this line throws.
        portalPosition = GameObject.Find("portal 1").transform.position;
        legionnaire = gameObject.GetComponent<BaseBehaviour>();
        ownAnimator = gameObject.GetComponent<Animator>();
        ownAgent = gameObject.GetComponent<NavMeshAgent>();
    }

    public void summonIllusion()
    {

        float chance = Random.Range(0f, 1f);

        if (chance <= chanceOnHit)
        {
            ownAnimator.SetTrigger("spell1");
            illusion = Instantiate(gameObject, legionnaire.transform.position + new Vector3(0, 0, -5), Quaternion.identity);
            if (illusion != null)
            {
                illussionBaseBehaviour = illusion.GetComponent<BaseBehaviour>();
                illusion.GetComponent<NavMeshAgent>().enabled = false;
                illusion.GetComponent<NavMeshObstacle>().enabled = false;
                // With healtpointPercentage 0.5, a MaxHitpoint of 200 becomes 100. Hitpoint itself
                // is not changed here.
                illussionBaseBehaviour.MaxHitpoint *= healtpointPercentage;
                illussionBaseBehaviour.BaseDamage = illussionBaseBehaviour.BaseDamage * damagePercentage;
                illusion.transform.LookAt(portalPosition);
                illusion.name = legionnaire.name;
                illusion.transform.SetParent(legionnaire.transform.parent);
                // SetParent keeps world scale, so local scale is reset here to match the source's
                // within the shared parent.
                illusion.transform.localScale = legionnaire.transform.localScale;
                // Removing this component from the clone stops illusions from summoning further
                // illusions.
                Destroy(illusion.GetComponent<Illusions>());
                illusion.SetActive(true);
            }

        }
    }

}
