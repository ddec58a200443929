/*
 * Flies a projectile from an offset start toward a point above its target, then applies damage and
 * the attacker's on-hit effects, and finally destroys itself after a fade delay. The spawning code
 * sets the properties (target, attacker, speed, FPS, offsets, damage) and then calls Initiate.
 * Initiate caches the attacker's BaseBehaviour, shifts the projectile by the offsets and starts
 * the flight coroutine. Flight time is fixed up front as distance divided by speed, and each step
 * adds 1/FPS seconds of that time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileBehaviour : MonoBehaviour
{
    /// <summary>
    /// Filled in by Initiate from Attacker, and the coroutine then reads this legionnaire's buffs,
    /// lifesteal, splash and damage over time.
    /// </summary>
    BaseBehaviour legionnaire;
    //these values get set by behaviour script of party member. 
    [SerializeField]
    protected float projectileFPS;
    /// <summary>
    /// Chaos is the default, so damage stays unscaled by armor unless the spawner sets another
    /// type.
    /// </summary>
    protected DamageType damageType = DamageType.Chaos;
    protected BaseBehaviour target;
    protected float damage;
    protected float projectileSpeed;
    protected int range;
    protected Vector3 startPos = new Vector3(0f,0f,0f);
    protected float xOffset, yOffset, zOffset;
    protected GameObject attacker;
    [SerializeField]
    protected float fadeTime;

    // Use this for initialization
    public void Initiate()
    {
        // Attacker must be set before Initiate is called, because the buff checks use the
        // component cached here.
        legionnaire = attacker.GetComponent<BaseBehaviour>();
        //set proper offset
        gameObject.transform.position = new Vector3(transform.position.x + XOffset, transform.position.y + YOffset, transform.position.z + ZOffset);
        // startPos matches the shifted position, and the flight distance is measured from this
        // point.
        startPos = new Vector3(transform.position.x + XOffset, transform.position.y + YOffset, transform.position.z + ZOffset);
        //clean up all arrows/drops/whatever
        gameObject.transform.parent = GameObject.Find("RandomStuff").transform;
        //start coroutine of interaction between projectile and target
        StartCoroutine(ApplyProjectileDamage());
    }

    //this block is the public variable block
    #region Public Variables

    public float ProjectileFPS
    {
        get { return projectileFPS; }
        set { projectileFPS = value; }
    }

    public DamageType DamageType
    {
        get { return damageType; }
        set { damageType = value; }
    }

    public BaseBehaviour Target
    {
        get { return target; }
        set { target = value; }
    }

    public float Damage
    {
        get { return damage; }
        set { damage = value; }
    }

    public float ProjectileSpeed
    {
        get { return projectileSpeed; }
        set { projectileSpeed = value; }
    }

    public int Range
    {
        get { return range; }
        set { range = value; }
    }

    public Vector3 StartPos
    {
        get { return startPos; }
        set { startPos = value; }
    }

    public float XOffset
    {
        get { return xOffset; }
        set { xOffset = value; }
    }

    public float YOffset
    {
        get { return yOffset; }
        set { yOffset = value; }
    }

    public float ZOffset
    {
        get { return zOffset; }
        set { zOffset = value; }
    }

    public GameObject Attacker
    {
        get { return attacker; }
        set { attacker = value; }
    }

    public float FadeTime
    {
        get { return fadeTime; }
        set { fadeTime = value; }
    }
    #endregion Public Variables
    //end of public variables

    IEnumerator ApplyProjectileDamage()
    {
        // The summon fires at launch, before the projectile has moved or hit.
        if (legionnaire.chanceOnHitSummon != null) //for elf summon position!
            legionnaire.chanceOnHitSummon.summonUnit();
        //get distance to target
        float distance = Vector3.Distance(StartPos, new Vector3(target.transform.position.x - XOffset, target.transform.position.y - YOffset, target.transform.position.z - ZOffset));
        //calculate time in flight
        float timeUntilImpact = distance/ProjectileSpeed;
        // For example, a distance of 30 at speed 15 gives a 2 second budget, which at 30 FPS is
        // about 60 steps of 0.5 units.
        var time = 0f;
        Vector3 targetPosition = new Vector3();
        while (timeUntilImpact > time)
        {
            if(target == null)
            {
                break;
            }
            // The aim point is read again on every step so the projectile follows a moving target,
            // and it sits 3 units above the target.
            targetPosition = new Vector3(target.transform.position.x, target.transform.position.y + 3, target.transform.position.z);
            // Exact equality can hold because MoveTowards returns the target point once it is
            // within one step.
            if (gameObject.transform.position == targetPosition)
            {
                break;
            }
            else
            {
                //calculate time and position
                time += 1.0f / ProjectileFPS;
                // Each step moves at most speed divided by FPS units toward the current aim point.
                transform.position = Vector3.MoveTowards(transform.position, targetPosition, ((1.0f / ProjectileFPS) * ProjectileSpeed));
                //make the arrows look at target while moveing - dont for prefabs that roate themselve bc of ai behaviour resets rotation of unit (speardeath)
                transform.LookAt(targetPosition);
                yield return new WaitForSeconds(1 / ProjectileFPS);
            }
        }
        //Hit the target here
        if (target != null)
        {
            // The hit lands whether the projectile arrived or its time budget ran out, and is
            // skipped only when the target is gone.
            target.OnDamage(DamageType, Damage, Attacker);
            // Lifesteal runs only after damage has actually been dealt.
            if (legionnaire.MyBuffs.LifestealActive)
                legionnaire.Lifesteal.lifesteal();
        }
        if (legionnaire != null)
        {
            // Splash comes first, so damage over time is applied only when splash is not active.
            if(legionnaire.MyBuffs.SplashActive && target != null)
            {
                legionnaire.MySplash.SplashAction(target.transform);
            }
            else if(legionnaire.MyBuffs.DoTEffect && target != null)
                legionnaire.StartDoTDamage(target.gameObject);
        }
        // FadeTime keeps the projectile in the scene for that many seconds after impact.
        Destroy(this.gameObject, FadeTime);
    }
}
