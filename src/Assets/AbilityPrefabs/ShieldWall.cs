using UnityEngine;

/// <summary>
/// Procs while this unit is hit: it cuts incoming damage and its own attack damage and lifts HP to
/// the threshold.
/// </summary>
public class ShieldWall : Ability {

    private BaseBehaviour legionnaire;

    //How much damage is reduced on the proc.
    [SerializeField]
    [Range(0, 1)]
    [Tooltip("The amount attack damage is reduced on proc in %")]
    protected float reducedAttackDamage;

    //At what % HP it activates.
    [SerializeField]
    [Range(0, 1)]
    [Tooltip("At what % HP the ability procs")]
    protected float threshold = 1.0f;

    //What percentage of damage is reduced.
    [SerializeField]
    [Range(0, 1)]
    [Tooltip("Damage taken reduced in %")]
    protected float damageReduction = 1.0f;

    // Use this for initialization
    void Start () {

        legionnaire = gameObject.GetComponent<BaseBehaviour>();
    }

    public float Threshold
    {
        get
        {
            return threshold;
        }

        set
        {
            threshold = value;
        }
    }

    public float DamageReduction
    {
        get
        {
            return damageReduction;
        }

        set
        {
            damageReduction = value;
        }
    }

    public float ReducedAttackDamage
    {
        get
        {
            return reducedAttackDamage;
        }

        set
        {
            reducedAttackDamage = value;
        }
    }

    //Called in BaseBehaviour when we get hit.
    //Reduces all incoming damage while its up.
    public void activateShieldSlam ()
    {
		// The buff flag stops a second proc while it is set. With Threshold 0.3 it procs at 30% HP
		// or less.
		if((legionnaire.Hitpoint / legionnaire.MaxHitpoint) <= Threshold  && !legionnaire.MyBuffs.ShieldWall)
        {
            legionnaire.MyBuffs.ShieldWall = true;
            // HP is set to exactly Threshold of max. With max 200 and Threshold 0.3 that is 60,
            // raised from below if the hit went lower.
            legionnaire.Hitpoint = legionnaire.MaxHitpoint * (Threshold);
            // Replaces the modifier rather than scaling it. DamageReduction 0.4 gives 0.6.
            legionnaire.DamageModifier = (1f - DamageReduction);
            // Both damage parts are scaled. ReducedAttackDamage 0.25 keeps 75% of each.
            legionnaire.BaseDamage *= (1f - ReducedAttackDamage);
            legionnaire.BonusDamage *= (1f - ReducedAttackDamage);
        }
    }
}
