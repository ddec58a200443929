using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashWaitScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       
        StartCoroutine(ChangeScene());
    }

    IEnumerator ChangeScene()
    {
        // A realtime wait, so a timeScale of 0 cannot hold the splash screen forever.
        yield return new WaitForSecondsRealtime(3.5f);
        SceneManager.LoadSceneAsync("StartScene");
    }

}
