using UnityEngine;
using System.Collections;

/// <summary>
/// The small room's settings panel, opened by the room master: the room's name, its password
/// (empty for none) and the seconds of a turn, shown as the room holds them; OK writes them to
/// the room's properties, which the lobby lists.
/// </summary>
public class LittleRoomSettingController : MonoBehaviour
{
	public static LittleRoomSettingController mInstance;

	public UIInput input_RoomName;
	public UIInput input_Password;
	public UIPopupList popup_TurnTime;
	public GameObject button_OK;
	public GameObject button_Cancel;

	private UIPanel mPanel;

	void Awake()
	{
		mInstance = this;
		mPanel = gameObject.GetComponent<UIPanel>();
	}

	void Start()
	{
		UIEventListener.Get(button_OK).onClick += ButtonOKClick;
		UIEventListener.Get(button_Cancel).onClick += ButtonCancelClick;
	}

	public void SettingShow(bool _isShow)
	{
		mPanel.enabled = _isShow;
		if (_isShow)
		{
			input_RoomName.text = (string)PhotonNetwork.room.customProperties["roomName"];
			input_Password.text = (string)PhotonNetwork.room.customProperties["password"];
			popup_TurnTime.selection = PhotonNetwork.room.customProperties["turnTime"].ToString();
		}
	}

	void ButtonOKClick(GameObject _go)
	{
		Hashtable _ht = new Hashtable();
		_ht.Add("roomName", input_RoomName.text);
		_ht.Add("password", input_Password.text);
		_ht.Add("turnTime", int.Parse(popup_TurnTime.selection));
		LittleRoomController.mInstance.SetRoomProperty(_ht);
		SettingShow(false);
	}

	void ButtonCancelClick(GameObject _go)
	{
		SettingShow(false);
	}
}
