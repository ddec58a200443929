/*
 * OnDeathSplit instantiates amountOfSpawns copies of splitInto under this object's parent. It adds
 * one to the ResourceHandler's minions-left count for each copy.
 */
using UnityEngine;

public class SplitOnDeath : Ability
{

    [SerializeField]
    [Tooltip("which unit to split into")]
    protected GameObject splitInto;

    [SerializeField]
    [Tooltip("How many to split into")]
    [Range(1, 5)]
    protected int amountOfSpawns = 3;

    private GameObject spawn;

    //Spawns enemies on death
    public void OnDeathSplit()
    {
        for (int i = 0; i < amountOfSpawns; i++)
        {
            // The x offset is 2 - 2i: for 3 spawns the copies land at +2, 0 and -2.
            spawn = Instantiate(splitInto, transform.position + new Vector3(2 - i * 2, 0, 0), Quaternion.identity);
            spawn.transform.parent = gameObject.transform.parent;
            GameObject.Find("ResourcePanel").GetComponent<ResourceHandler>().UpdateMinionsLeft(1);
        }
    }
}
