using UnityEngine;

/// <summary>
/// Damage block does 2 things, blocks discrete values of damage eg removed flat damage amount
/// Also blocks % of damage
/// </summary>
public class DamageBlock : Ability
{
    private BaseBehaviour legionnaire;
    private float x;

    [SerializeField, Tooltip("How much will each proc block in discrete value")]
    protected int blockValue;

    [SerializeField, Tooltip("% of damage blocked at proc"), Range(0,1)]
    protected float blockPercentage;

    [SerializeField, Tooltip("Chance to proc damage block"), Range(0, 1)]
    protected float procChance;

    void Start()
    {
        legionnaire = GetComponent<BaseBehaviour>();
    }

    //Getter/setter
    public int BlockValue { get => blockValue; set => blockValue = value;}
    public float BlockPercentage { get => blockPercentage; set => blockPercentage = value;}
    public float ProcChance { get => procChance; set => procChance = value; }

    //Functions
    public float BlockDamage(float damage)
    {
        //Make sure damage can't heal!
        x = Random.Range(0f, 1f);
        // Without a proc, damage passes through unchanged.
        if (x < ProcChance)
        {
            // The percentage is applied before the flat value and the result is clamped at 0, so a
            // block never heals. Example: 100 with 0.2 and 10 gives 70.
            if ((damage * (1 - BlockPercentage)) - BlockValue < 0)
            {
                return 0;
            }
            else
            {
                return (damage * (1 - BlockPercentage)) - BlockValue;
            }
        }
        else
        {
            return damage;
        }
        
    }

}
