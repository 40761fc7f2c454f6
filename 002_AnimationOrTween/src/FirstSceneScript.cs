/*
 * Connects to Photon with its settings when not already connected, and wires the lobby button: a
 * click shows a tip text and releasing a press passes null to Tips.ShowText. OnTooltip only
 * prints.
 */
using UnityEngine;

public class FirstSceneScript : MonoBehaviour {
    public GameObject lobbyButton;
    void Awake()
    {

        if (!PhotonNetwork.connected)
        {
            PhotonNetwork.ConnectUsingSettings("v1.0");
        }
        if(lobbyButton)
        {
            UIEventListener.Get(lobbyButton).onClick += LobbyButtonClick;
            UIEventListener.Get(lobbyButton).onPress += LobbyButtonPress;
        }
    }

    void Start()
    {

    }

    void LobbyButtonClick(GameObject _go)
    {
        Tips.ShowText("dsa");
    }

    void LobbyButtonPress(GameObject _go , bool isPress)
    {
        if (isPress == false)
        {
            Tips.ShowText(null);
        }
    }

    void OnTooltip(bool show)
    {
        print("void OnTooltip (bool show)");
    }
}
