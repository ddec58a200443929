using System.Collections.Generic;
using UnityEngine;

// Holds what a legionnaire can be upgraded into and builds the build panel entries for it
public class UpgradesScript : MonoBehaviour
{
    public List<GameObject> list;
    //Entry used to sell the legionnaire, always in the last tier
    [SerializeField] private GameObject sell;

    public List<GameObject> makeList()
    {
        GameObject empty = GameObject.FindGameObjectWithTag("buildOverlay").GetComponent<LegionnaireList>().empty;
        List<GameObject> tiers = new List<GameObject>();
        for (int i = 0; i < 5; i++)
        {
            if (i < list.Count && list[i] != null)
            {
                tiers.Add(list[i]);
            }
            else
            {
                tiers.Add(empty);
            }
        }
        tiers.Add(sell);
        return tiers;
    }
}
