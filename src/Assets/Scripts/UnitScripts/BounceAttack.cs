/*
 * Runs a chained projectile attack. BounceStrike flies a spawned projectile to the first target
 * and deals damage. It then picks the nearest remaining enemy within JumpRange of the last hit and
 * flies there with reduced damage. Start must run before BounceStrike is used, because it caches
 * the owner's BaseBehaviour, projectile prefab and speed. Projectiles in flight are kept in
 * listOfBalls so that OnDestroy can remove them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Attack has a chanse to bounce between X nr of targetsat Y% reduction in damage with a maximum range between every target.
/// Does not account for aoe
/// </summary>
public class BounceAttack : Ability
{
    private BaseBehaviour legionnaire;
    private GameObject projectile;
    private float projectileSpeed;
    private GameObject randomStuff;
    private List<GameObject> listOfBalls = new List<GameObject>();

    [SerializeField, Tooltip("Nr of times the attack bounces")]
    protected int nrOfBounces;

    [SerializeField, Tooltip("How far between targets the projetile can travel")]
    protected float jumpRange = 20f; //should always be > aggro range.

    [SerializeField, Tooltip("Reduction of damage in % between each jump"), Range(0, 1)]
    protected float reductionPerBounce;

    private void Start()
    {
        legionnaire = GetComponent<BaseBehaviour>();
        projectileSpeed = legionnaire.ProjectileSpeed;
        projectile = legionnaire.projectile;
        randomStuff = GameObject.Find("RandomStuff");
    }

    public int NrOfBounces { get => nrOfBounces; set => nrOfBounces = value; }
    public float ReductionPerBounce { get => reductionPerBounce; set => reductionPerBounce = value; }
    public float JumpRange { get => jumpRange; set => jumpRange = value; }

    /// <summary>
    /// The caller must start this as a coroutine. It hits the initial target plus at most
    /// NrOfBounces more. With NrOfBounces 2 the loop runs with amount 0, 1 and 2, hitting three
    /// units, and the next pick only raises amount to 3 and ends the loop. Damage falls after each
    /// hit: 100 with ReductionPerBounce 0.25 gives 100, 75, then 56.25.
    /// </summary>
    public IEnumerator BounceStrike(GameObject target, float damage)
    {
        int amount = 0;
        List<GameObject> closestEnemies = legionnaire.MinionsWithinRange;
        Vector3 hitPosition = transform.position;
        // The first target is already being hit, so it is removed from the candidates. Each later
        // pick is removed as well, so no unit is hit twice in one chain.
        closestEnemies.Remove(target);
        GameObject next = target;

        while (amount <= NrOfBounces && next != null)
        {

            if (next != null)
            {
                //projectile
                if (next != null)
                {
                    BaseBehaviour nextTarget = next.GetComponent<BaseBehaviour>();

                    GameObject ball = Instantiate(projectile, hitPosition + new Vector3(0f, 3f, 0f),
                        Quaternion.identity);

                    listOfBalls.Add(ball);

                    // Flight time is fixed from the starting distance, while the ball chases the
                    // target's current position raised by 3 units. A flight can therefore end
                    // before the ball arrives.
                    float distance = Vector3.Distance(hitPosition, next.transform.position);
                    float timeUntilImpact = distance / projectileSpeed;
                    float time = 0;
                    float increment = 0.014285f;
                    Vector3 targetPosition = new Vector3();

                    while (timeUntilImpact > time)
                    {
                        if (next == null)
                        {
                            break;
                        }

                        targetPosition = new Vector3(next.transform.position.x, next.transform.position.y + 3, next.transform.position.z);
                        if (ball.transform.position == targetPosition)
                        {
                            break;
                        }

                        // Each step moves the ball increment times projectileSpeed units and then
                        // waits increment seconds of real time, so the ball's speed does not
                        // depend on Time.timeScale.
                        time += increment;
                        ball.transform.position = Vector3.MoveTowards(ball.transform.position,
                            targetPosition, increment * projectileSpeed);
                        ball.transform.LookAt(targetPosition);
                        yield return new WaitForSecondsRealtime(increment);
                    }


                    // Unity reports a destroyed object as null. A target that died during the
                    // flight therefore takes no damage and triggers no lifesteal or splash.
                    if (next != null)
                    {
                        nextTarget.OnDamage(legionnaire.DamageType, damage, gameObject);
                        if (legionnaire.MyBuffs.LifestealActive)
                        {
                            legionnaire.Lifesteal.lifesteal();
                        }
                    }

                    if (legionnaire != null && legionnaire.MyBuffs.SplashActive && next != null)
                    {
                        legionnaire.MySplash.SplashAction(next.transform);
                    }
                    listOfBalls.Remove(ball);
                    Destroy(ball);
                }
                //new position

                if (next != null)
                {
                    hitPosition = next.transform.position;
                }
                //reduce damage
                damage *= (1 - ReductionPerBounce);
                //find closest
                next = getClosest(closestEnemies, hitPosition);
                // If no enemy is within JumpRange of the last hit, the chain ends early.
                if (next != null)
                {
                    closestEnemies.Remove(next);
                    amount++;
                }
                else
                {
                    break;
                }
            }
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    /// <summary>
    /// Returns the non-null candidate nearest to hitPosition that is strictly closer than
    /// JumpRange. Returns null for an empty list or when every candidate is farther away.
    /// </summary>
    private GameObject getClosest(List<GameObject> closestEnemies, Vector3 hitPosition)
    {
        GameObject foundtarget = null;
        float targetDistance = JumpRange;
        float distance = 0f;

        foreach (GameObject unit in closestEnemies)
        {
            if (unit != null)
            {
                distance = Vector3.Distance(hitPosition, unit.transform.position);
                if (targetDistance > distance)
                {
                    foundtarget = unit;
                    targetDistance = distance;
                }
            }
        }
        return foundtarget;
    }

    /// <summary>
    /// This unit's coroutines stop when it is destroyed, which would leave balls mid-flight in the
    /// scene, so they are destroyed here.
    /// </summary>
    private void OnDestroy()
    {
        foreach (GameObject x in listOfBalls)
        {
            Destroy(x);
        }
    }
}
