/*
 * One clickable lobby list entry that acts as either a room or a player. When the lobby is in
 * player mode, a click opens a message box for viewing, befriending or messaging that player. In
 * room mode a click checks the room's started flag, level match and password before joining.
 * SetListPosition switches the layout between the two modes.
 */
using UnityEngine;
using DB.Model;

public class RoomInfos : MonoBehaviour {

    public UISprite s_RoomStatus_Capability;
    public UISprite s_Type_Sex;
    public UILabel l_PlayerNum_Labour;
    public UILabel l_RoomName;
    public UILabel l_RoomStatus_Capability;
    public UILabel l_MapName_PlayerName;
    public UILabel l_RoomDescription;
    public UILabel l_PlayerName;
    public UILabel l_PlayerLevel;

    public int ID;
    public string Name = string.Empty;
    public RoomInfo roomInfo;

    /// <summary>
    /// Set to false on a join attempt and restored by Invoke after one second, so repeated clicks
    /// cannot send several join requests in that time.
    /// </summary>
    private bool canJoin = true;

    public void Start()
    {
        UIEventListener.Get(gameObject).onClick += ButtonClicked;
    }

    void ButtonClicked(GameObject go)
    {
        if (!LobbyController.isRoomList)
        {
            Manager.MassageBox.Model();
            // The callback receives the chosen option y: 1 opens the player's profile at z -50, 2
            // adds a friend, 3 sends chat message type 3 with "myID,0" addressed to this ID. Any
            // other value does nothing, and the box is hidden after every choice.
            Manager.MassageBox.Send(MLocalization.instance.LocalizeByValue("对:") + Name, y =>
            {
                if (y == 1)
                {
                    PlayerShow.mInstance.Initial(ID, null);
                    PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3(0, 0, -50);
                }
                else if (y == 2)
                {
                    AddFriend(ID);                    
                }
                else if (y == 3)
                {
                    PhotonChatNetwork.MessageSend(3, Manager.Player.ID + ",0", Manager.Player.NeckName, ID.ToString());
                }
                else
                {
                    
                }

                Manager.MassageBox.HideModel();
                print(y);
            });
        }
        else
        {
            if (canJoin)
            {
                // The room's custom properties must contain a boolean "isGameBegin", because the
                // cast fails otherwise.
                if ((bool)roomInfo.customProperties["isGameBegin"])
                {
                    TextTip.mInstance.Show("游戏已经开始！");
                }
                else if (LobbyController.CanBeJoinPVP(BaseAttributes.UserLevel, int.Parse(roomInfo.customProperties["averageLevel"].ToString())))
                {
                    // A non-empty password hands the room name and expected password to the
                    // password dialog instead of joining.
                    if ((string)roomInfo.customProperties["password"] != string.Empty)
                    {
                        //qing qiu mi ma
                        FindAndPasswordController.mInstance.Show(false);
                        FindAndPasswordController.mInstance.RoomNamePassword(roomInfo.name, (string)roomInfo.customProperties["password"]);
                    }
                    else
                    {
                        //直接进入
                        PhotonNetwork.SourceRoom = SourceRoom.MyJoint;
                        // The room name is the third space-separated word of the label, e.g. "a b
                        // c" joins room "c".
                        string[] strTemp = l_RoomName.text.Split(' ');
                        PhotonNetwork.JoinRoom(strTemp[2]);
                        canJoin = false;
                        Invoke("CanJoin", 1);
                        WaitRota.mInstance.Show();
                    }
                }
                else
                {
                    TextTip.mInstance.Show("等级不匹配!");
                }
            }
        }
    }

    /// <summary>
    /// An empty or null friend list counts as "not a friend". The loop compares every "FUI" entry
    /// with the ID and shows a notice on a match; otherwise it sends a friend request from the
    /// local player.
    /// </summary>
    public static void AddFriend(int _ID)
    {
        bool isFriend = false;
        var list = ContactController.Friends;

        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                int fui = int.Parse(list[i]["FUI"].ToString());

                if (_ID == fui)
                {
                    isFriend = true;
                }
            }
        }

        if (isFriend)
        {
            TextTip.mInstance.Show("此好友已经存在!");
        }
        else
        {
            ContactHelper.AddFriend(Manager.Player.ID, _ID);
        }
    }

    private void CanJoin()
    {
        canJoin = true;
    }

    /// <summary>
    /// True lays the entry out as a room, showing the name, player count and description. False
    /// lays it out as a player, showing the name, level and a capability label with fixed text. The
    /// icon positions and colours are hard-coded for each case.
    /// </summary>
    public void SetListPosition(bool isRoomList)
    {
        if (isRoomList)
        {
			s_RoomStatus_Capability.transform.localPosition = new Vector3(-133.8909f, -17.90039f, 0f);
			s_Type_Sex.transform.localPosition = new Vector3(146.3503f, 2.050781f, 0f);
			s_Type_Sex.spriteName = "GUI_Icon_FreeCombat_UnSelect";
			
			l_PlayerNum_Labour.enabled = true;
			l_PlayerNum_Labour.transform.localPosition = new Vector3(-46f, -17f, 0f);
			l_PlayerNum_Labour.effectStyle = UILabel.Effect.None;
			l_PlayerNum_Labour.color = new Color32((byte)0, (byte)143, (byte)195, (byte)255);

			l_RoomName.enabled = true;
			l_RoomName.color = new Color32((byte)56, (byte)56, (byte)58, (byte)255);
			l_RoomName.effectStyle = UILabel.Effect.None;
			l_RoomName.transform.localPosition = new Vector3(-189f, 18f, -1f);

			l_MapName_PlayerName.enabled = false;
			l_RoomStatus_Capability.enabled = false;
			l_RoomDescription.enabled= true;
			l_PlayerName.enabled = false;
			l_PlayerLevel.enabled = false;

            // Sprite names may have changed above, so the sprites are resized to their native
            // pixel size.
            MakePixelPerfect();
        }
        else
        {
			s_RoomStatus_Capability.transform.localPosition = new Vector3(-148.1729f, -18.00293f, 0f);
			s_RoomStatus_Capability.spriteName = "GUI_Font_CombatCapacity";
			s_Type_Sex.transform.localPosition = new Vector3(146.3503f, 2.050781f, 0f);
			
			l_RoomName.enabled = false;
			
			l_RoomStatus_Capability.text = "125";
			l_RoomStatus_Capability.enabled = true;
			l_RoomStatus_Capability.transform.localPosition = new Vector3(-106f, -19f, 0f);
			l_RoomStatus_Capability.transform.localScale = new Vector3(30, 30, 30);
			l_RoomStatus_Capability.effectStyle = UILabel.Effect.Outline;
			l_RoomStatus_Capability.color = new Color32((byte)252, (byte)202, (byte)54, (byte)255);
			
			l_PlayerNum_Labour.enabled = false;
			
			l_RoomDescription.text = string.Empty;
			l_RoomDescription.enabled = false;
			l_PlayerName.enabled = true;
			l_PlayerLevel.enabled = true;
			l_PlayerName.transform.localPosition = new Vector3(l_PlayerName.transform.localPosition.x, l_PlayerName.transform.localPosition.y, -1f);

            MakePixelPerfect();
        }
    }

    /// <summary>
    /// Only the two sprites are resized; labels keep their own scale.
    /// </summary>
    public void MakePixelPerfect()
	{
		s_RoomStatus_Capability.MakePixelPerfect();
		s_Type_Sex.MakePixelPerfect();
	}
}
