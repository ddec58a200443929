/*
 * Base tutorial step: it registers itself with the manager on Awake, and subclasses override
 * IsHappening.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {
    public int order;
    public string explanation;
    public GameObject arrow;

    private void Awake() {
        TutorialManager.Instance.tutorials.Add(this);
    }

    virtual public void IsHappening() {
    }
}
