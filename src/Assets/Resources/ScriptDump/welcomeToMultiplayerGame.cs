using UnityEngine;

public class welcomeToMultiplayerGame : MonoBehaviour {


    NetworkScript network;
    GameObject welcomeWindow;
    // Use this for initialization
    void Start() {
        welcomeWindow = GameObject.Find("WelcomeWindow");
        // Requires an active object named NetworkManager in the scene, since Find returns null
        // otherwise.
        network = GameObject.Find("NetworkManager").GetComponent<NetworkScript>();
    }

    // Update is called once per frame
    void Update() {

    }
}
