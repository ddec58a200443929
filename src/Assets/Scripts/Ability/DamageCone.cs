/*
 * Fires a repeating cone-shaped magic attack from its unit at the closest minion that the unit's
 * BaseBehaviour reports. Start caches the BaseBehaviour and Animator, then launches ApplyCone,
 * which loops for the component's lifetime. When that minion is within AttackRange, ApplyCone
 * plays the cast and starts SpellEffectRoutine for the visual. It then samples five boxes of
 * growing size along the unit's forward axis and damages each minion once, box by box with short
 * pauses, before waiting Cooldown. Scale stretches both the box offsets and their sizes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class DamageCone : Ability {   
    /// <summary>
    /// Multiplies every box centre and half-extent in ApplyCone, so with scale 2 the cone reaches
    /// 60 units ahead instead of 30.
    /// </summary>
    [SerializeField]
    protected float scale = 1;
    // ======================================================= [Set up] ===============================================

    private BaseBehaviour legionnaire;
    private GameObject spellEffect;
    private Animator legionnaireAnimator;
    private float distance;
    [SerializeField]
    protected float damage;
    [SerializeField]
    protected float cooldown;
    /// <summary>
    /// All five boxes are sampled at the moment of casting. Damage dealt later, after the pauses,
    /// still uses where minions stood when the cone was cast.
    /// </summary>
    private Collider[] collidersInBox1;
    private Collider[] collidersInBox2;
    private Collider[] collidersInBox3;
    private Collider[] collidersInBox4;
    private Collider[] collidersInBox5;
    /// <summary>
    /// Colliders already hit during the current cast. The list is rebuilt for each cast so that
    /// overlapping boxes damage a minion only once; at scale 1, box 1 spans 0 to 2 units ahead and
    /// box 2 spans 1 to 4.
    /// </summary>
    private List<Collider> colliderAlreadyDamaged;
    //==================================================================================================================

    // ========================================================[Unity Stuff ]============================================
    //References
    public float Damage {
        get { return damage; }
        set { damage = value; }
    }
    public float Cooldown {
        get { return cooldown; }
        set { cooldown = value; }
    }
    public float Scale {
        get { return scale; }
        set { scale = value; }
    }

    private void Start() {
        legionnaire = GetComponent<BaseBehaviour>();
        legionnaireAnimator = GetComponent<Animator>();
        StartCoroutine(ApplyCone());
    }
	//===================================================================================================================
	
	IEnumerator SpellEffectRoutine() {

		// The effect spawns one unit ahead and is destroyed after 0.4 seconds, while the loop
		// below runs 50 steps of 0.02 seconds, about one second. Once destroyed, the object
		// compares equal to null, so the check skips the remaining steps.
		spellEffect = Instantiate(TargetEffect, transform.position + transform.forward, transform.rotation);
		Destroy(spellEffect, 0.4f);
        float time = 50;
		while (time > 0) {
            time--;
            if (spellEffect != null)
            {
                // Each step grows the effect by 5% and pushes it one unit along its own forward
                // axis, so it sweeps outward.
                spellEffect.transform.localScale = spellEffect.transform.localScale * 1.05f;
                spellEffect.transform.position = spellEffect.transform.position + spellEffect.transform.forward;
            }
            yield return new WaitForSecondsRealtime(0.02f);
        }
        yield return null;
    }

    IEnumerator ApplyCone() {
        while (true)
        {
            if (legionnaire.closestMinion != null) {
                // Distance is measured between object positions, not collider surfaces.
                distance = Vector3.Distance(legionnaire.closestMinion.transform.position, transform.position);
                if (distance < legionnaire.AttackRange)
                {
                    colliderAlreadyDamaged = new List<Collider>();
                    legionnaire.time = -0.5f;
                    StartCoroutine(SpellEffectRoutine());
                    legionnaireAnimator.SetTrigger("spell1");

                    // OverlapBox takes half-extents, so at scale 1 the five boxes cover about 0-2,
                    // 1-4, 4-9, 9-17 and 17-30 units ahead, each wider than the last.
                    collidersInBox1 = Physics.OverlapBox(transform.position + transform.forward * scale, new Vector3(1 * scale, 1 * scale, 1 * scale), transform.rotation);
                    collidersInBox2 = Physics.OverlapBox(transform.position + (transform.forward * 2.5f) * scale, new Vector3(1.5f * scale, 1.5f * scale, 1.5f * scale), transform.rotation);
                    collidersInBox3 = Physics.OverlapBox(transform.position + (transform.forward * 6.5f) * scale, new Vector3(2.5f * scale, 2.5f * scale, 2.5f * scale), transform.rotation);
                    collidersInBox4 = Physics.OverlapBox(transform.position + (transform.forward * 13f) * scale, new Vector3(4 * scale, 4 * scale, 4 * scale), transform.rotation);
                    collidersInBox5 = Physics.OverlapBox(transform.position + (transform.forward * 23.5f) * scale, new Vector3(6.5f * scale, 6.5f * scale, 6.5f * scale), transform.rotation);

                    foreach (Collider col in collidersInBox1)
                    {
                        if (col != null)
                        {
                            if (col.tag== "Minion" && !colliderAlreadyDamaged.Contains(col) && col.gameObject)
                            {
                                colliderAlreadyDamaged.Add(col);
                                col.gameObject.GetComponent<BaseBehaviour>().OnDamage(DamageType.Magic, Damage, gameObject);
                            }
                        }
                        
                    }
                    yield return new WaitForSecondsRealtime(0.05f);
                    foreach (Collider col in collidersInBox2)
                    {
                        // A minion destroyed during a 0.05 second pause leaves a collider that
                        // compares equal to null, and this check skips it. Only objects tagged
                        // Minion are hit, and they are expected to carry a BaseBehaviour.
                        if (col != null)
                        {
                            if (col.tag == "Minion" && !colliderAlreadyDamaged.Contains(col) && col.gameObject)
                            {
                                colliderAlreadyDamaged.Add(col);
                                col.gameObject.GetComponent<BaseBehaviour>().OnDamage(DamageType.Magic, Damage, gameObject);
                            }
                        }

                    }
                    yield return new WaitForSecondsRealtime(0.05f);
                    foreach (Collider col in collidersInBox3)
                    {
                        if (col != null)
                        {
                            if (col.tag == "Minion" && !colliderAlreadyDamaged.Contains(col) && col.gameObject)
                            {
                                colliderAlreadyDamaged.Add(col);
                                col.gameObject.GetComponent<BaseBehaviour>().OnDamage(DamageType.Magic, Damage, gameObject);
                            }
                        }

                    }
                    yield return new WaitForSecondsRealtime(0.05f);
                    foreach (Collider col in collidersInBox4)
                    {
                        if (col != null)
                        {
                            if (col.tag == "Minion" && !colliderAlreadyDamaged.Contains(col) && col.gameObject)
                            {
                                colliderAlreadyDamaged.Add(col);
                                col.gameObject.GetComponent<BaseBehaviour>().OnDamage(DamageType.Magic, Damage, gameObject);
                            }
                        }

                    }
                    yield return new WaitForSecondsRealtime(0.05f);
                    foreach (Collider col in collidersInBox5)
                    {
                        if (col != null)
                        {
                            if (col.tag == "Minion" && !colliderAlreadyDamaged.Contains(col) && col.gameObject)
                            {
                                colliderAlreadyDamaged.Add(col);
                                col.gameObject.GetComponent<BaseBehaviour>().OnDamage(DamageType.Magic, Damage, gameObject);
                            }
                        }
                            
                    }
                    // A full cast cycle lasts four 0.05 second pauses plus Cooldown. These waits
                    // use real time, so they ignore Time.timeScale.
                    yield return new WaitForSecondsRealtime(Cooldown);
                }
                else
                {
                    // A minion out of range is rechecked every second; with no minion at all, the
                    // loop polls every two seconds.
                    yield return new WaitForSecondsRealtime(1f);
                }
            } else
            {
                yield return new WaitForSecondsRealtime(2f);
            }
        }
    }
	
}
