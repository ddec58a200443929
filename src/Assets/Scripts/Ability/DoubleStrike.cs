using UnityEngine;
using UnityEngine.AI;


/*
 * CLASS: IN DEVELOPMENT
 * DESC:
 *		- On attack, given X chance:
 *			- Resets the cooldown so the legionnaire can instantly strike it to an enemy
 */
public class DoubleStrike : Ability {

    private BaseBehaviour legionnaire;
    private int count;
    [SerializeField]
    [Range(0, 1)]
    [Tooltip("X% chance to perform an extra attack after attacking")]
    protected float procChance;
    [SerializeField]
    [Range(1, 10)]
    [Tooltip("After X amount attacks an extra attack is performed")]
    protected float strikeCount;

    //Setup
    private void Start() {
        legionnaire = GetComponent<BaseBehaviour>();
    }

    public void StrikeTwice() {
        float effect = Random.Range(0f, 1f);

        // The random proc needs count above 1, so at least two plain attacks since the last reset.
        if (effect < procChance && count>1) {
            // Leaves time 0.1 short of AttackSpeed, so 1.5 becomes 1.4.
            legionnaire.time = legionnaire.AttackSpeed - 0.1f;
            count = 0;
        }
        else if(count == strikeCount && strikeCount != 0) {
            count = 0;
            legionnaire.time = legionnaire.AttackSpeed - 0.1f;

        } else {
            count++;
        }
    }
}
