/*
 * Heals its own unit by LifestealPercentage of its BaseDamage plus BonusDamage, sent to OnDamage
 * as negative Chaos damage. With 20 + 5 damage and a percentage of 0.2, it heals 5. Does nothing
 * if the unit has no BaseBehaviour.
 */
using UnityEngine;
using UnityEngine.AI;

public class Lifesteal : Ability
{
    private BaseBehaviour legionnaire;
    [SerializeField]
    [Range(0, 1)]
    [Tooltip("Health gained from % of the attack damage each strike")]
    protected float lifestealPercentage;

    private void Awake()
    {
        legionnaire = GetComponent<BaseBehaviour>();
    }

    public float LifestealPercentage
    {
        get { return lifestealPercentage; }
        set { lifestealPercentage = value; }
    }

    //gain life for %damage
    public void lifesteal()
    {
        if (legionnaire != null)
        {
            legionnaire.OnDamage(DamageType.Chaos, -1f * (legionnaire.BaseDamage + legionnaire.BonusDamage) * LifestealPercentage, gameObject);
        }
    }

}
