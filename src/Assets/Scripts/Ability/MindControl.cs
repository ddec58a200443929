/*
 * Periodically converts the closest minion into a unit on this side. ControlMind, started in
 * Start, skips bosses, units already controlled and units that died once. Otherwise it retags the
 * minion, restarts its tag routines, pays out its Price as gold and counts it off MinionsLeft. It
 * also moves the minion under this unit's parent and enlarges its size, health and damage, then
 * waits cooldown seconds. KillThem destroys every converted unit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MindControl : Ability {
    //References
    private BaseBehaviour legionnaire;
    private ResourceHandler resourceHandler;
    private Image targetImage;
    private GameFlowScript gameFlow;
    [SerializeField]
    protected int cooldown= 20;
    [SerializeField]
    protected int duration = 20;
    [SerializeField]
    protected float hpXIncrease = 1.5f;
    [SerializeField]
    protected float damageXIncrease = 1.5f;
    [SerializeField]
    protected float sizeXIncrease = 1.5f;
    private List<GameObject> mySubjects = new List<GameObject>();

    //Setup
    private void Start() {
        // Stops any coroutines this component already runs, so only one ControlMind loop exists.
        StopAllCoroutines();
        legionnaire = GetComponent<BaseBehaviour>();
        resourceHandler = GameObject.Find("ResourcePanel").GetComponent<ResourceHandler>();
        gameFlow = GameObject.Find("GameFlow").GetComponent<GameFlowScript>();
        mySubjects = new List<GameObject>();
        StartCoroutine(ControlMind());
    }
    /// <summary>
    /// MaxHitpoint and BaseDamage of the most recently converted unit before boosting; each
    /// conversion overwrites them.
    /// </summary>
    private float previousHealth;
    private float previousDamage;
    private Vector3 previousSize = new Vector3();
    // Update is called once per frame
    void Update() {

    }

    IEnumerator ControlMind() {
        while (true) {
            if (legionnaire.closestMinion != null) {
                GameObject target = legionnaire.closestMinion;
                if (target != null) {
                    BaseBehaviour enemy = target.GetComponent<BaseBehaviour>();

                    if (!enemy.boss && !enemy.mindcontrolled && !enemy.alreadyDiedOnce) {
                        enemy.mindcontrolled = true;
                        target.tag = "Legionnaire";
                        enemy.StopTagRoutines();
                        enemy.TagRoutines();

                        resourceHandler.AddGold(enemy.Price);
                        resourceHandler.MinionsLeft--;
                        target.transform.parent = transform.parent;
                        // With the default 1.5 multipliers, a minion with MaxHitpoint 100 and
                        // scale 1 becomes 150 at full health and scale 1.5. Damage grows the same
                        // way.
                        target.transform.localScale = new Vector3(target.transform.localScale.x * sizeXIncrease, target.transform.localScale.y * sizeXIncrease, target.transform.localScale.z * sizeXIncrease);
                        previousSize = target.transform.localScale;
                        previousHealth = enemy.MaxHitpoint;
                        previousDamage = enemy.BaseDamage;
                        enemy.MaxHitpoint = enemy.MaxHitpoint * hpXIncrease;
                        enemy.Hitpoint = enemy.MaxHitpoint;
                        enemy.BaseDamage = enemy.BaseDamage * damageXIncrease;
                        mySubjects.Add(target);
                        gameFlow.MindcontrolledUnits.Add(target);
                        // If this conversion leaves no minions, DeadLegionnaires is cleared, aggro
                        // is turned off and StartWaitForOpponent is called.
                        if(resourceHandler.MinionsLeft <= 0) {
                            gameFlow.DeadLegionnaires.Clear();
                            gameFlow.legionniareAggro = false;
                            gameFlow.StartWaitForOpponent();
                        }
                        // Waits use scaled time. After a conversion the next attempt comes
                        // cooldown seconds later; after a refused target it comes two seconds
                        // later.
                        yield return new WaitForSeconds(cooldown);
                    } else {
                        yield return new WaitForSeconds(2f);
                    }
                } else {
                    yield return new WaitForSeconds(1f);
                }
            } else {
                yield return new WaitForSeconds(1f);
            }
        }
    }
    public void KillThem() {
        // Entries already destroyed compare equal to null and are skipped.
        foreach (GameObject subject in mySubjects) {
            if (subject != null) {
                print("We just killed our subject!!");
                Destroy(subject);
            }
        }
        gameFlow.legionniareAggro = false;
    }
}
