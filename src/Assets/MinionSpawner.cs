/*
 * Builds the static MinionSpawner.wave table at Start from the paired inspector arrays, one
 * Minions entry per prefab, and GameFlowScript reads that table by wave number.
 */
using UnityEngine;

public class MinionSpawner : MonoBehaviour
{

    public static Minions[] wave;

    [SerializeField] public int[] amount = new int[4];
    [SerializeField] public GameObject[] minions = new GameObject[4];

    void Start()
    {
        // The two arrays are paired by index; a size mismatch is only logged.
        if (amount.Length != minions.Length)
        {
            Debug.Log("pls dont have different size of 'amount' and 'minions'");
        }
        wave = new Minions[minions.Length];
        int i = 0;
        foreach (GameObject go in minions)
        {
            wave[i] = new Minions();
            wave[i].amount = amount[i];
            wave[i].minion = go;
            i++;
        }
    }
}

public class Minions
{
    public int amount;
    public GameObject minion;

}
