/*
 * Connects to Photon under the player's ID and creates a one-player room named after that ID. On
 * joining a room before the tutorial is done, it sets the player's custom properties and loads the
 * Tutorials scene.
 */
using UnityEngine;
using System.Collections;

public class TutorialsServer : Photon.MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
    //连接服务器
    public void ConnectPhoton()
    {
        print("DelayLoadScene2");
        // An ID of 0 skips connecting.
        if (Manager.Player.ID == 0)
        {
            print("DelayLoadScene3");
        }
        else
        {
            print("DelayLoadScene4");
            PhotonNetwork.PhotonServerSettings.AppID = Manager.Player.ID.ToString();
            // Each connection opens only if it is not already up, so repeated calls do not
            // reconnect.
            if (!PhotonNetwork.connected)
            {
                PhotonNetwork.ConnectUsingSettings("v1.0");
            }
            if (!PhotonChatNetwork.connected)
            {
                PhotonChatNetwork.ConnectUsingSettings("v1.0");
                
            }
        }

    }

    void OnConnectedToPhoton()
    {
        // The false, false, 1 arguments make the room hidden, closed and limited to one player.
        PhotonNetwork.CreateRoom(Manager.Player.ID.ToString(), false, false, 1);
    }

    public void StartT()
    {
        ConnectPhoton();
    }

    void OnJoinedRoom()
    {
        // The component stays on the tutorial's object: a room joined after the tutorial's battle (a dungeon's,
        // the hall's) is not the tutorial's.
        if (PlayerPrefs.GetInt("TutorialsIndex", 0) != 0) return;
        print("DelayLoadScene5");
        // Incoming messages stay queued during the level load until isMessageQueueRunning is set
        // to true again.
        PhotonNetwork.isMessageQueueRunning = false;
        Hashtable propsToSet = new Hashtable();
        propsToSet.Add("group", 0);
        propsToSet.Add("position", 0);
        propsToSet.Add("userlever", BaseAttributes.UserLevel);
        propsToSet.Add("ID", Manager.Player.ID);
        propsToSet.Add("PosString", "2");
        PhotonNetwork.player.SetCustomProperties(propsToSet);
        Application.LoadLevel("Tutorials");
    }
}
