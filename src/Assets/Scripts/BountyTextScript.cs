/*
 * Shows floating text that faces the camera and fades its first child's TextMesh from opaque to
 * transparent over about twenty frames, then removes itself one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BountyTextScript : MonoBehaviour
{
    float lerpAmount;

    // Use this for initialization
    void Start() {
        //set cleanup
        gameObject.transform.parent = GameObject.Find("RandomStuff").transform;
        transform.rotation = Camera.main.transform.rotation;
        StartCoroutine("TextAnim");
    }

    IEnumerator TextAnim()
    {
        lerpAmount = 0;
        while (lerpAmount < 1)
        {
            Color tempColor = transform.GetChild(0).GetComponent<TextMesh>().color;
            tempColor.a = Mathf.Lerp(1, 0, lerpAmount);
            transform.GetChild(0).GetComponent<TextMesh>().color = tempColor;
            // Adding 0.05 per frame means the alpha goes 1, 0.95, 0.9 and so on, and the loop ends
            // after about twenty frames.
            lerpAmount += 0.05f;
            yield return null;
        }
            Object.Destroy(this.gameObject, 1.0f);
    }
}
