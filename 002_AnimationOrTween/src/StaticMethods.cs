/*
 * Provides one shared helper that finds the lobby and room panels by name and slides them on or
 * off screen with iTween. The panel lookups run once, inside the constructor, when GetInstance
 * first creates the instance, and the results are cached. The panels therefore need to exist in
 * the scene at that moment. CanClickPanel moves a covering panel in or out of view.
 */
using UnityEngine;

public class StaticMethods : MonoBehaviour {

    GameObject promptGO;
    GameObject lobby_RightPanel;
    GameObject lobby_LeftTopPanel;
    GameObject room_LeftPanel;
    GameObject room_MiddlePanel;
    GameObject room_RightPanel;

    private StaticMethods()
    {
        if (!promptGO)
        {
            promptGO = GameObject.Find("CantClickPanel");
            lobby_RightPanel = GameObject.Find("Lobby_RightPanel");
            lobby_LeftTopPanel = GameObject.Find("Lobby_LeftTopPanel");
            room_LeftPanel = GameObject.Find("Room_LeftPanel");
            room_MiddlePanel = GameObject.Find("Room_MiddlePanel");
            room_RightPanel = GameObject.Find("Room_RightPanel");
        }
    }

    private static StaticMethods instance = null;

    public static StaticMethods GetInstance()
    {
        if (instance == null)
        {
            instance = new StaticMethods();
        }

        return instance;
    }

    /// <summary>
    /// True moves the covering panel to x -1500, off to the side. False places it at the origin
    /// with z -1, in front of the panels.
    /// </summary>
    public void CanClickPanel(bool canClicked)
    {
        if (promptGO && canClicked)
        {
            promptGO.transform.localPosition = new Vector3(-1500, 0, -1);
        }
        else if (promptGO && !canClicked)
        {
            promptGO.transform.localPosition = new Vector3(0, 0, -1);
        }
    }

    /// <summary>
    /// Nothing happens unless the right panel was found. Both panels tween for 1 second in local
    /// space. Hiding sends them to x -2000 and 3000 while keeping their y, and only showing sets
    /// the scene status to lobby.
    /// </summary>
    public void ShowLobby(bool isShow)
    {
        if (lobby_RightPanel)
        {
            if (isShow)
            {
                LobbyController.sceneStatus = SceneStatus.lobby;
                iTween.MoveTo(lobby_RightPanel, iTween.Hash("x", -111.6410f, "y", 39.66796f, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
                iTween.MoveTo(lobby_LeftTopPanel, iTween.Hash("x", 296.2850f, "y", -243.4570f, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
            }
            else
            {
                iTween.MoveTo(lobby_RightPanel, iTween.Hash("x", -2000f, "y", 39.66796f, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
                iTween.MoveTo(lobby_LeftTopPanel, iTween.Hash("x", 3000f, "y", -243.4570f, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
            }
        }
    }

    /// <summary>
    /// Hiding moves the left panel up 800, the middle panel down 800 and the right panel 800 to the
    /// right. Showing returns each one to 0 on that axis, and only showing sets the scene status to
    /// room.
    /// </summary>
    public void ShowRoom(bool isShow)
    {
        if(room_LeftPanel)
        {
            if (isShow)
            {
                LobbyController.sceneStatus = SceneStatus.room;
                iTween.MoveTo(room_LeftPanel, iTween.Hash("y", 0, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
                iTween.MoveTo(room_MiddlePanel, iTween.Hash("y", 0, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
                iTween.MoveTo(room_RightPanel, iTween.Hash("x", 0, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
            }
            else
            {
                iTween.MoveTo(room_LeftPanel, iTween.Hash("y", 800, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
                iTween.MoveTo(room_MiddlePanel, iTween.Hash("y", -800, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
                iTween.MoveTo(room_RightPanel, iTween.Hash("x", 800, "time", 1f, "easetype", "easeInOutBack", "islocal", true));
            }
        }
    }
}
