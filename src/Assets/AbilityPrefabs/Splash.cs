using UnityEngine;

/// <summary>
/// Hits enemies near an attack's target with a share of this unit's damage.
/// </summary>
public class Splash : Ability
{

    private GameObject soldier;
    private BaseBehaviour legionnaire;
    private Collider ownCollider;


    //What percentage of the damage the splash does
    [SerializeField]
    [Range(0, 1)]
    [Tooltip("AoE damage done to enemys in proximity to target in %")]
    protected float aoePercentage;
    //Area of effect range of the splash
    [SerializeField]
    protected int aoeRange;

    // Use this for initialization
    void Awake()
    {
        legionnaire = gameObject.GetComponent<BaseBehaviour>();

        // Copied once in Awake. Values set later through the properties do not reach MySplash.
        legionnaire.MySplash.aoePercentage = AoePercentage;
        legionnaire.MySplash.AoeRange = AoeRange;
    }

    public float AoePercentage
    {
        get
        {
            return aoePercentage;
        }

        set
        {
            aoePercentage = value;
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

    public void SplashAction(Transform target)
    {
        Collider targetCollider = target.GetComponent<Collider>();

        // The own tag picks the side: legionnaires hit minions, minions hit legionnaires, and
        // other tags do nothing.
        if (gameObject.tag == "Legionnaire")
        {
            Collider[] collidersInSphere = Physics.OverlapSphere(target.position, AoeRange); //Find all colliders in sphere

            foreach (Collider myCollider in collidersInSphere)
            {
                // If the target has no Collider this is null and no collider is skipped.
                if (myCollider != targetCollider) //skip the target that was already hit.
                {
                    if (myCollider.tag == "Minion") //check if the found collider is a minion.
                    {
                        // Uses current damage values, so ShieldWall cuts apply. With base 20,
                        // bonus 10 and AoePercentage 0.5 each minion takes 15.
                        myCollider.gameObject.GetComponent<BaseBehaviour>().OnDamage(legionnaire.DamageType, (legionnaire.BaseDamage + legionnaire.BonusDamage) * AoePercentage, gameObject);
                    }
                }
            }
        } else if (tag == "Minion")
        {
            print("splashing");

            Collider[] collidersInSphere = Physics.OverlapSphere(target.position, AoeRange); //Find all colliders in sphere

            foreach (Collider myCollider in collidersInSphere)
            {
                if (myCollider != targetCollider) //skip the target that was already hit.
                {
                    if (myCollider.tag == "Legionnaire") //check if the found collider is a legionnaire.
                    {
                        myCollider.gameObject.GetComponent<BaseBehaviour>().OnDamage(legionnaire.DamageType, (legionnaire.BaseDamage + legionnaire.BonusDamage) * AoePercentage, gameObject);
                    }
                }
            }
        }
    }
}
