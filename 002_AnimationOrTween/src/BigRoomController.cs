/*
 * Drives a room panel that slides in and out vertically, places one player model under a slot, and
 * toggles a chat panel horizontally. Start registers the instance and its GameObject in statics,
 * hides the top button bar and wires the five buttons. The static Show and Hide act on that
 * registered instance, so Start must have run before either is called. Show rebuilds the player
 * model first and then tweens the panel into view, while Hide only tweens it out. At start, the
 * master client writes its group and position into Photon custom player properties.
 */
using UnityEngine;
using System;

public class BigRoomController : MonoBehaviour
{
    public GameObject Button1;
    public GameObject Button2;
    public GameObject Button3;
    public GameObject Button4;
    public GameObject Button5;

    /// <summary>
    /// Static so that the static Show and Hide can tween this panel; it is set in Start.
    /// </summary>
    private static GameObject BigRoomGO;

    public GameObject PositionButton1;
    public GameObject PositionButton2;
    public GameObject PositionButton3;
    public GameObject PositionButton4;
    public GameObject PositionButton5;
    public GameObject PositionButton6;
    public GameObject PositionButton7;
    public GameObject PositionButton8;

    public GameObject ChatGO;

    private System.Collections.Hashtable properties;

    /// <summary>
    /// The last started instance. Show calls BulidePlayers on it, so Show cannot work before some
    /// panel has run Start.
    /// </summary>
    private static BigRoomController _bigRoomController;

    // Use this for initialization
    void Start()
    {
        UpButtonsController.mInstance.Hide();

        BigRoomGO = this.gameObject;

        _bigRoomController = this;

        // Only the master client claims group 1, position 1 at start; other clients get their
        // properties only when BulidePlayers runs.
        if (PhotonNetwork.isMasterClient)
        {
            properties = new System.Collections.Hashtable();
            properties.Add("group", 1);
            properties.Add("position", 1);
            PhotonNetwork.player.SetCustomProperties(properties);
            // The table is emptied after each send and rebuilt from scratch in BulidePlayers.
            properties.Clear();
        }

        // Toggles the chat panel. isChat starts true, so the first click moves the panel to local
        // x 0 and sets isChat false; the next click moves it to x 500.
        UIEventListener.Get(Button1).onClick = delegate(GameObject go)
        {
            if (isChat)
            {
                iTween.MoveTo(ChatGO, iTween.Hash("x", 0, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
                isChat = false;
            }
            else
            {
                iTween.MoveTo(ChatGO, iTween.Hash("x", 500, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
                isChat = true;
            }
        };
        UIEventListener.Get(Button2).onClick = delegate(GameObject go)
        {
        };
        UIEventListener.Get(Button3).onClick = delegate(GameObject go)
        {
        };
        UIEventListener.Get(Button4).onClick = delegate(GameObject go)
        {
            // Leaves this room view by loading MainScene directly.
            Application.LoadLevel("MainScene");
        };
        UIEventListener.Get(Button5).onClick = delegate(GameObject go)
        {

        };
    }

    private static UIEventListener.VoidDelegate sa;
    private static UIEventListener.VoidDelegate sc;
    private static UIEventListener.VoidDelegate sd;
    private static UIEventListener.VoidDelegate se;
    private bool isChat = true;
    /// <summary>
    /// Holds the single player model built by BulidePlayers, so a rebuild destroys the old model
    /// before making a new one.
    /// </summary>
    private GameObject playerItem;


    /// <summary>
    /// Both branches spawn the same Player_F model under PositionButton2 with the same offset and
    /// scale. They differ only in the position property sent to Photon: 1 for the master client, 2
    /// for any other client.
    /// </summary>
    private void BulidePlayers()
    {
        if (playerItem != null) Destroy(playerItem);

        if (PhotonNetwork.isMasterClient == true)
        {

            Debug.Log("33333333333333333333333333333");
            properties = new System.Collections.Hashtable();
            properties.Add("group", 1);
            properties.Add("position", 1);
            PhotonNetwork.player.SetCustomProperties(properties);
            properties.Clear();
            GameObject item = UnityEngine.Object.Instantiate(Manager.Player_F) as GameObject;
            item.transform.parent = PositionButton2.transform;
            // Places the model 70 units below the slot origin; the z scale of 0 collapses its
            // depth.
            item.transform.localPosition = new Vector3(0, -70, -10);
            item.transform.localScale = new Vector3(200, 200, 0);
            playerItem = item;
        }
        else
        {
            Debug.Log("444444444444444444444444----" + PhotonNetwork.playerList.Length);
            properties = new System.Collections.Hashtable();
            properties.Add("group", 1);
            properties.Add("position", 2);
            PhotonNetwork.player.SetCustomProperties(properties);
            properties.Clear();
            GameObject item = UnityEngine.Object.Instantiate(Manager.Player_F) as GameObject;
            item.transform.parent = PositionButton2.transform;
            item.transform.localPosition = new Vector3(0, -70, -10);
            item.transform.localScale = new Vector3(200, 200, 0);
            playerItem = item;
        }
    }


    /// <summary>
    /// Photon invokes these callbacks by method name; here they only log.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {/**********断开PhotonPlayer连接时触发************/
        Debug.Log("11111111111111");
    }


    void OnConnectedToMaster()
    {
        Debug.Log("OnConnectedToMaster -------------------------OnConnectedToMaster");
    }

    /// <summary>
    /// sendPlayerID is not read. The panel rebuilds its player model, then slides to local y 0 over
    /// half a second.
    /// </summary>
    public static void Show(string sendPlayerID)
    {
        _bigRoomController.BulidePlayers();
        iTween.MoveTo(BigRoomGO, iTween.Hash("y", 0, "time", 0.5f, "easetype", "easeInOutBack", "islocal", true));
    }

    public static void Hide()
    {
        // Slides the panel to local y 800, away from the shown position at y 0, and leaves the
        // player model in place.
        iTween.MoveTo(BigRoomGO, iTween.Hash("y", 800, "time", 0.5f, "easetype", "easeInOutBack", "islocal", true));
    }

    // Update is called once per frame
    void Update()
    {
    }
}
