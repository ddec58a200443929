using UnityEngine;

/// <summary>
/// Each attack this unit has a chance to prefrom a massive attack, damage multiplier at crit
/// lower attackcpeed
/// </summary>
public class Coupdegrace : Ability
{
    private BaseBehaviour legionnaire;

    [SerializeField, Range(0, 1)]
    protected float critChance;

    [SerializeField, Range(0, 1)]
    protected float attackSpeedMultiplier;

    [SerializeField, Range(1, 100)]
    protected float damageMultiplier;

    void Awake()
    {
        legionnaire = GetComponent<BaseBehaviour>();
    }

    /// <summary>
    /// Returns damageMultiplier on a crit, otherwise 1.
    /// </summary>
    public float coupdegrace()
    {
        // Applied on every call and compounding, e.g. 0.2 takes 1 to 0.8, then 0.64.
        legionnaire.bonusAttackSpeedMultiplier = legionnaire.bonusAttackSpeedMultiplier*(1-attackSpeedMultiplier);

        float x = Random.Range(0f, 1f);
        if (x <= critChance)
        {
            return damageMultiplier;
        }
        return 1f;
    }
}
