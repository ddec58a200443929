/*
 * Stores one on/off flag for each buff, aura or attack effect a unit can carry, each exposed
 * through a get/set property. Ability scripts reach these flags through a unit's MyBuffs: the
 * auras mark a unit once they have raised its stats, BuffRandomUnit skips targets that already
 * have the matching buff, and BounceAttack checks LifestealActive and SplashActive after each hit.
 */
using UnityEngine;

public class Buffs : MonoBehaviour
{

    /// <summary>
    /// A flag carries no amount or duration. The aura scripts set it when they add their bonus and
    /// clear it when they remove it.
    /// </summary>
    protected bool attackSpeedAura;
    protected bool leadershipAura;
    protected bool commandAura;
    protected bool aoeActive;
    protected bool lifestealActive;
    protected bool thornsActive;
    protected bool shieldWall;
    protected bool splashActive;
    protected bool healingAura;
    protected bool superiorHealingAura;
    protected bool damageBlock;
    protected bool bounceAttack;
    protected bool doTEffect;
    protected bool bleed;
    protected bool poison;
    /// <summary>
    /// These three are public fields, so they can be changed directly as well as through
    /// HealthRegBuff, MSBuffActive and ASBuffActive.
    /// </summary>
    public bool healthregbuff;

    public bool mSBuffActive;
    public bool aSBuffActive;

    public bool AttackSpeedAura { get => attackSpeedAura; set => attackSpeedAura = value; }
    public bool LeadershipAura { get => leadershipAura; set => leadershipAura = value; }
    public bool CommandAura { get => commandAura; set => commandAura = value; }
    public bool AoeActive { get => aoeActive; set => aoeActive = value; }
    public bool LifestealActive { get => lifestealActive; set => lifestealActive = value; }
    public bool ThornsActive { get => thornsActive; set => thornsActive = value; }
    public bool ShieldWall { get => shieldWall; set => shieldWall = value; }
    public bool SplashActive { get => splashActive; set => splashActive = value; }
    public bool HealingAura { get => healingAura; set => healingAura = value; }
    public bool SuperiorHealingAura { get => superiorHealingAura; set => superiorHealingAura = value; }
    public bool DamageBlock { get => damageBlock; set => damageBlock = value; }
    public bool BounceAttack { get => bounceAttack; set => bounceAttack = value; }
    public bool DoTEffect { get => doTEffect; set => doTEffect = value; }
    public bool Bleed { get => bleed; set => bleed = value; }
    public bool Poison { get => poison; set => poison = value; }
    public bool HealthRegBuff { get => healthregbuff; set => healthregbuff = value; }
    public bool MSBuffActive { get => mSBuffActive; set => mSBuffActive = value; }
    public bool ASBuffActive { get => aSBuffActive; set => aSBuffActive = value; }
}
