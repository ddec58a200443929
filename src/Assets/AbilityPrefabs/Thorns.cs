using UnityEngine;

/// <summary>
/// Returns damage to the attacker when this unit is hit.
/// </summary>
public class Thorns : Ability
{

    private BaseBehaviour legionnaire;

    //How much of the damage we take is returned when we are exposed to damage
    [SerializeField]
    [Range(0, 1)]
    [Tooltip("Damage returned based on % of damage taken")]
    protected float returnPercentage;

    //How much damage is returned when we are exposed to damage
    [SerializeField]
    [Tooltip("Damage returned based on % of damage taken")]
    protected float returnValue;


    // Use this for initialization
    void Start()
    {
        BaseBehaviour legionnaire = GetComponent<BaseBehaviour>();
    }

    public float ReturnPercentage
    {
        get
        {
            return returnPercentage;
        }

        set
        {
            returnPercentage = value;
        }
	}

    public float ReturnValue
    {
        get
        {
            return returnValue;
        }

        set
        {
            returnValue = value;
        }
    }

    //Return damage to the target when we are exposed to damage
    public void ReturnDamage(float damage, BaseBehaviour target)
    {
        // Without a target nothing is returned.
        if (target != null)
        {
            // 40 damage with returnPercentage 0.25 and returnValue 5 returns 15. The flat value
            // applies even when damage is 0.
            target.OnDamage(DamageType.Chaos, damage * returnPercentage + returnValue, gameObject);
        }
    }
}
