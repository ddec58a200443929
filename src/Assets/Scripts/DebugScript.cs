/*
 * Replaces the starting gold, wood, wave and difficulty with values set in the inspector, half a
 * second after the scene starts, then refreshes the resource panel text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DebugScript : MonoBehaviour {
    private GameFlowScript gameFlow;
    private ResourceHandler resources;
    [SerializeField]
    private int StartGold;
    [SerializeField]
    private int StartWood;
    [SerializeField]
    private int StartWave;
    [SerializeField]
    private float Difficulty;

    void Start() {
        gameFlow = GameObject.Find("GameFlow").GetComponent<GameFlowScript>();
        resources = GameObject.Find("ResourcePanel").GetComponent<ResourceHandler>();

        StartCoroutine(ChangeValues());
        
    }

    IEnumerator ChangeValues() {
        // Waits 0.5 seconds of scaled time before writing the values.
        yield return new WaitForSeconds(0.5f);

        // Zero means "leave unchanged", so a start value of 0 can't be forced this way.
        if (StartGold != 0)
            resources.Gold = StartGold;
        if (StartWood != 0)
            resources.Wood = StartWood;
        if (StartWave != 0)
            gameFlow.WaveNumber = StartWave;
        if (Difficulty != 0)
            gameFlow.Difficulty = Difficulty;

        resources.UpdateText();
        resources.UpdateWaveNumber();
    }

}
