/*
 * Drives a slide-in dialog for joining a Photon room by typing its name and then, if that room has
 * a password, reusing the same dialog to ask for it. Show slides the panel to local x 0 and Hide
 * slides it to x -1500, both over 0.5 s. The isFindRoom flag picks which branch ButtonOKClick
 * runs, and roomName and password carry the found room from the find pass to the password pass.
 * Hide resets all three fields.
 */
using UnityEngine;
using System.Collections;

public class FindAndPasswordController : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Awake, so other scripts can use it only after this object has awakened.
    /// </summary>
    public static FindAndPasswordController mInstance;

    private UIPanel mPanel;

    public GameObject button_ok;

    public GameObject button_cancel;

   public UILabel label_descript;
   public UILabel label_findOrPassword;

    private string roomName;

    private string password;

    public UILabel label_input;


    private bool isFindRoom = true;

	// Use this for initialization
	void Awake () 
    {
        mInstance = this;
        mPanel = gameObject.GetComponent<UIPanel>();
	}
	
	void Start () 
    {
        UIEventListener.Get(gameObject).onClick += PanelClick;
        UIEventListener.Get(button_ok).onClick += ButtonOKClick;
        UIEventListener.Get(button_cancel).onClick += ButtonCancelClick;
	}

    /// <summary>
    /// Presets the room and the password that password mode checks against, so Show(false) can run
    /// without a find pass first.
    /// </summary>
    public void RoomNamePassword(string _roomName, string _password)
    {
        roomName = _roomName;
        password = _password;
    }

    public void Show(bool _isFindRoom)
    { 
        // The input is cleared on every show, so reopening in password mode after a find does not
        // leave the room name in the box.
        label_input.text = string.Empty;
        isFindRoom = _isFindRoom;
        mPanel.enabled = true;
        FindRoomOrPassword(_isFindRoom);
        iTween.MoveTo(gameObject, iTween.Hash("x", 0, "time", 0.5f, "easetype", "easeInOutBack", "islocal", true));
    }

    void FindRoomOrPassword(bool _isFindRoom)
    {
        if (_isFindRoom)
        {
            label_descript.text = "请键入房间号码";
            label_findOrPassword.text = "房间号:";

        }
        else
        {
            label_descript.text = "请输入房间密码";
            label_findOrPassword.text = "密码:";
        }
    }

    public void Hide()
    {
        iTween.MoveTo(gameObject, iTween.Hash("x", -1500, "time", 0.5f, "easetype", "easeInOutBack", "islocal", true));
        isFindRoom = true;
        roomName = string.Empty;
        password = string.Empty;
    }

    IEnumerator PanelHide()
    {
        yield return new WaitForSeconds(0.5f);
        mPanel.enabled = false;
    }

    void PanelClick(GameObject _go)
    {
        Hide();
    }

    void ButtonOKClick(GameObject _go)
    {
        if (!isFindRoom)
        {
            // Plain string equality with the password stored during the find pass or by
            // RoomNamePassword.
            if (label_input.text == password)
            {
                PhotonNetwork.SourceRoom = SourceRoom.MyJoint;
                
                PhotonNetwork.JoinRoom(roomName);

                WaitRota.mInstance.Show();
            }else
            {
                TextTip.mInstance.Show("用户名或密码错误！");
                WaitRota.mInstance.Hide();
            }
            Hide();
        }else
        {
            // This also stays false on a level mismatch, so the description then switches to the
            // not-found text as well.
            bool isFinded = false;
            foreach (RoomInfo _ri in PhotonNetwork.GetRoomList())
            {
                if (label_input.text == _ri.name)
                {
                    roomName = _ri.name;
                    // Each listed room must carry an averageLevel property whose text parses as an
                    // int, and int.Parse throws otherwise.
                    if (LobbyController.CanBeJoinPVP(BaseAttributes.UserLevel, int.Parse(_ri.customProperties["averageLevel"].ToString())))
                    {
                        // A non-empty password keeps the dialog open and switches it to password
                        // mode instead of joining.
                        if (!string.IsNullOrEmpty(_ri.customProperties["password"].ToString()))
                        {
                            password = _ri.customProperties["password"].ToString();
                            Show(false);
                        }
                        else
                        {
                            PhotonNetwork.JoinRoom(_ri);
                            Hide();
                        }
                        isFinded = true;
                    }
                    else
                    {
                        TextTip.mInstance.Show("等级不匹配!");
                    }
                    break;
                }
            }
            if (!isFinded)
            {
                label_descript.text = "抱歉,没有找到";
            }
        }
    }

    void ButtonCancelClick(GameObject _go)
    {
        Hide();
    }
}
