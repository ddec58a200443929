/*
 * Rolls one number per call. Up to critChance it returns damageMultiplier, the next band of width
 * secondCritChance returns secondDamageMultiplier, and anything else returns 1. With 0.2 and 0.1,
 * a roll of 0.25 gives the second multiplier.
 */
using UnityEngine;

/// <summary>
/// Crit each attack, chance for second effect in %
/// </summary>
public class Crit : Ability
{
    [SerializeField, Range(0,1)]
    protected float critChance;

    [SerializeField, Range(0,5)]
    protected float damageMultiplier;

    [SerializeField, Tooltip("Chance for the second effect"), Range(0, 1)]
    protected float secondCritChance;

    [SerializeField, Tooltip("Multiplier of the second effect"), Range(0, 5)]
    protected float secondDamageMultiplier;

    public float crit()
    {
        float x = Random.Range(0f, 1f);
        if (x <= critChance)
        {
            return damageMultiplier;
        }
        if (x < critChance + secondCritChance && critChance < x)
        {
            return secondDamageMultiplier;
        }
        return 1f;
    }
}
