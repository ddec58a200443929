/*
 * Forwards each Escape press to Return on the MenuButtonActions that sits on SettingsButton under
 * Main UI's ResourcePanel, so Escape steps back through open menus one layer at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReturnMenuScript : MonoBehaviour
{
    private MenuButtonActions returns;
    private void Awake()
    {
        returns = GameObject.Find("Main UI").transform.Find("ResourcePanel").transform.Find("SettingsButton").GetComponent<MenuButtonActions>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            returns.Return();
        }
    }
}
