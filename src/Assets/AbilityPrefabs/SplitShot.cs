using UnityEngine;
using System.Collections.Generic;

public class SplitShot : Ability
{
    private BaseBehaviour legionnaire;
    [SerializeField]
    protected int splitTargets;

    // Use this for initialization
    void Awake()
    {
        legionnaire = gameObject.GetComponent<BaseBehaviour>();
    }

    public int SplitTarget
    {
        get
        {
            return splitTargets;
        }

        set
        {
            splitTargets = value;
        }
    }

    //Skips the closest target and shoots the ones after that, only within range
    public void SplitShotAction(List<GameObject> targetList)
    {
        GameObject closestTarget;
        int i = 0;

        //Removes the closest target first
        if (targetList.Count != 0)
        {
            closestTarget = getClosest(targetList);
            // The closest target is dropped without being shot.
            targetList.Remove(closestTarget);
        }

        //While loop is needed to keep track of what has been shot at, continues to run until we've shot at as many targets as we should.
        while (i < SplitTarget)
        {
            i++;
            if (targetList.Count != 0)
            {
                closestTarget = getClosest(targetList);
                // When getClosest returns null, this removes the first null entry if there is one,
                // and nothing is shot.
                targetList.Remove(closestTarget);
                if (closestTarget != null)
                {
                    legionnaire.initiateProjectile(closestTarget.GetComponent<BaseBehaviour>());
                }
            }
        }
    }

    GameObject getClosest(List<GameObject> withinRangeList)
    {
        GameObject closestObject = null;
        Vector3 ownCordinates = transform.position;
        float shortestDistance = 0f;
        float myDistance;

        foreach (GameObject target in withinRangeList)
        {
            if (target != null)
            {
                myDistance = Vector3.Distance(ownCordinates, target.transform.position);
                // A distance of 0 means none is chosen yet. An entry at distance exactly 0 is
                // replaced by the next one. This unit itself is never picked.
                if (shortestDistance == 0f && target != gameObject)
                {
                    closestObject = target;
                    shortestDistance = myDistance;
                }
                else
                {
                    if (shortestDistance > myDistance && target != gameObject)
                    {
                        closestObject = target;
                        shortestDistance = myDistance;
                    }
                }
            }
        }
        // With AttackRange 10 only targets closer than 15 count. An empty list leaves
        // closestObject null.
        if (shortestDistance < (legionnaire.AttackRange + 5))
        {
            return closestObject;
        }
        else
        {
            return null;
        }
    }
}
