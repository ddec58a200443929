/*
 * Fills the end-of-game screen when its object is enabled. It reads wave, ore, kill and leak
 * counts from GameFlowScript, turns the difficulty into a diamond multiplier and computes the
 * diamond reward. Only an object named GameOverSinglePlayer also stores best waves in PlayerPrefs
 * and pays out diamonds. In every case the game is paused by setting Time.timeScale to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;

public class GameOverSinglePlayer : MonoBehaviour
{
    public Text levelText;

    public Text oresText;
    public Text killedText;
    public Text leakedText;

    public Text multipText;
    public Text baseDiamondsText;
    public Text totalDiamondsText;
    private int totaldiamonds;

    NetworkScript network;
    ResourceHandler bank;
    GameFlowScript gameFlow;

    private void OnEnable()
    {
        gameFlow = GameObject.Find("GameFlow").GetComponent<GameFlowScript>();
        network = GameObject.Find("NetworkManager").GetComponent<NetworkScript>();
        bank = GameObject.Find("ResourcePanel").GetComponent<ResourceHandler>();
        int waveNum = gameFlow.WaveNumber;
        float diff = gameFlow.Difficulty;
        int multip;
        // This is an exact float match: 1.5 gives a multiplier of 4 and 1.2 gives 2, while every
        // other difficulty counts as Normal with 1.
        if (diff == 1.5f)
        {
            multip = 4;
            multipText.text = "Impossible: " + multip.ToString();
        }
        else if (diff == 1.2f)
        {
            multip = 2;
            multipText.text = "Hard: " + multip.ToString();
        }
        else
        {
            multip = 1;
            multipText.text = "Normal: " + multip.ToString();
        }

        // Waves below 5 earn no diamonds. Otherwise x = wave - 5 goes through a floored cubic:
        // wave 5 gives 1, and wave 15 gives floor(5 - 4.8 + 9.6 + 1) = 10, which Hard doubles to
        // 20.
        float baseDiamondsFor1 = 0f;
        if (waveNum >= 5)
        {
            float x = waveNum - 5;
            baseDiamondsFor1 = Mathf.Floor(0.005f * Mathf.Pow(x, 3f) - 0.048f * Mathf.Pow(x, 2f) + 0.96f * x + 1f);
        }
        totaldiamonds = (int)(baseDiamondsFor1 * multip);
        totalDiamondsText.text = totaldiamonds.ToString();
        baseDiamondsText.text = baseDiamondsFor1.ToString();
        oresText.text = gameFlow.OreCollected.ToString();
        if (network.multiplayer)
        {
            levelText.text = "Wave: " + gameFlow.WaveNumber.ToString();
            leakedText.text = gameFlow.EnemiesLeaked.ToString();
            killedText.text = gameFlow.EnemiesKilled.ToString();
        }
        else
        {
            levelText.text = gameFlow.WaveNumber.ToString();
            // In single player, minions still alive are counted as leaked.
            leakedText.text = (bank.MinionsLeft + gameFlow.EnemiesLeaked).ToString(); 
            killedText.text = gameFlow.EnemiesKilled.ToString();
        }
        if(this.name == "GameOverSinglePlayer")
        {
            if (diff == 1f)
            {
                if (PlayerPrefs.GetInt("Normal") < waveNum)
                {
                    PlayerPrefs.SetInt("Normal", waveNum);
                }
                if (PlayerPrefs.GetInt("BestNormal") < waveNum)
                {
                    PlayerPrefs.SetInt("BestNormal", waveNum);
                }
            }
            else if (diff == 1.2f)
            {
                if (PlayerPrefs.GetInt("Hard") < waveNum)
                {
                    PlayerPrefs.SetInt("Hard", waveNum);
                }
                if (PlayerPrefs.GetInt("BestHard") < waveNum)
                {
                    PlayerPrefs.SetInt("BestHard", waveNum);
                }
            }
            else
            {
                // Any difficulty other than 1 and 1.2 is stored under the Impossible keys.
                if (PlayerPrefs.GetInt("Impossible") < waveNum)
                {
                    PlayerPrefs.SetInt("Impossible", waveNum);
                }
                if (PlayerPrefs.GetInt("BestImpossible") < waveNum)
                {
                    PlayerPrefs.SetInt("BestImpossible", waveNum);
                }
            }
            GivePlayerDiamonds();
        }
        // This runs whatever the object's name is, so every game-over screen pauses the game.
        Time.timeScale = 0;
    }

    /// <summary>
    /// Requires OnEnable to have run first, since it pays the totaldiamonds computed there. When
    /// signed in to GameSparks, it logs a diamondHandler event with the amount. If that request
    /// returns errors, or when not signed in, the amount is added to the diamondsBuffer key in
    /// PlayerPrefs instead.
    /// </summary>
    public void GivePlayerDiamonds()
    {
        if(GS.Authenticated)
        {
            new LogEventRequest().SetEventKey("diamondHandler")
                .SetEventAttribute("amount", totaldiamonds)
                .Send((response) => {
                    if (response.HasErrors)
                    {
                        if (!PlayerPrefs.HasKey("diamondsBuffer"))
                        {
                            PlayerPrefs.SetInt("diamondsBuffer", totaldiamonds);
                        }
                        else
                        {
                            PlayerPrefs.SetInt("diamondsBuffer", (PlayerPrefs.GetInt("diamondsBuffer") + totaldiamonds));
                        }
                    }
                });
        }
        else
        {
            if (!PlayerPrefs.HasKey("diamondsBuffer"))
            {
                PlayerPrefs.SetInt("diamondsBuffer", totaldiamonds);
            }
            else
            {
                PlayerPrefs.SetInt("diamondsBuffer", (PlayerPrefs.GetInt("diamondsBuffer") + totaldiamonds));
            }
        }
        
    }
}
