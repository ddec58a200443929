/*
 * Applies a damage-over-time effect that does not stack with itself. Run as a coroutine with an
 * enemy, ApplyLegionnaireDoT uses bleed if that box is checked, otherwise poison, and does nothing
 * if neither is checked. While an effect runs, the matching flag on the target's MyBuffs stays
 * set, so a second application of the same kind is ignored until the first one ends.
 */
using System.Collections;
using UnityEngine;

/*
 * This class generates a Damage over time with the settings given in the inspector
 */

public class DamageOverTime : Ability   {

    private BaseBehaviour legionnaire;
    [SerializeField]
    protected int duration;
    [SerializeField]
    protected float damagePerTick;
    [SerializeField]
    [Tooltip("Check this box if it is a poison effect (Poison effects do not stack)")]
    protected bool poison;
    [SerializeField]
    [Tooltip("Check this box if it is a bleed effect (Bleed effects do not stack)")]
    protected bool bleed;

    private void Start() {
        legionnaire = GetComponent<BaseBehaviour>();
    }

    public int Duration {
        get { return duration; }
        set { duration = value; }
    }
    public float DamagePerTick {
        get { return damagePerTick; }
        set { damagePerTick = value; }
    }
    public bool Poison {
        get { return poison; }
        set { poison = value; }
    }
    public bool Bleed {
        get { return bleed; }
        set { bleed = value; }
    }

    public IEnumerator ApplyLegionnaireDoT(GameObject enemy) {

        BaseBehaviour target = enemy.GetComponent<BaseBehaviour>();
        int count = 0;

		// Applies the dot to the given enemy
        if (bleed) {
            // Bleed deals Normal damage through the target's own Buff coroutine, credited to this
            // unit; poison below deals Magic damage. Each flag is cleared after Duration seconds
            // of real time.
            if (!target.MyBuffs.Bleed) {
                target.MyBuffs.Bleed = true;
                StartCoroutine(target.Buff(Duration, damagePerTick, DamageType.Normal, "DoT", legionnaire.gameObject));
                yield return new WaitForSecondsRealtime(duration);
                target.MyBuffs.Bleed = false;
            }
        }
        else if (poison) {
            if (!target.MyBuffs.Poison) {
                target.MyBuffs.Poison = true;
                StartCoroutine(target.Buff(Duration, damagePerTick, DamageType.Magic, "DoT", legionnaire.gameObject));
                yield return new WaitForSecondsRealtime(duration);
                target.MyBuffs.Poison = false;
            }
        }
    }

    public IEnumerator ApplyMinionDoT() {
        yield return new WaitForSecondsRealtime(1f);

        GameObject target = legionnaire.closestMinion;
    }
}
