/*
 * Sets a Text label and restarts its Animator so the animation plays from the beginning for each
 * new message.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextAnimation : MonoBehaviour
{

    private Text textText;
    private Animator textAnimation;

    // Use this for initialization
    void Start()
    {
        textText = GetComponent<Text>();
        textAnimation = GetComponent<Animator>();

    }

    public void pushText(string textToDisplay)
    {
        textText.text = textToDisplay;
        // Rebind resets the Animator to its default state. Start must have run first to fetch both
        // components.
        textAnimation.Rebind();
    }
}
