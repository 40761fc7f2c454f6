/*
 * A popup menu for one player slot: Show stores the slot number (and, in the four-argument form, a
 * friend id), enables the panel and moves the menu to the given position. Each button hands the
 * stored value to the room controller or the friend list and then calls Hide, and clicking the
 * menu's own object hides it too. Show relies on the panel fetched in Awake.
 */
using UnityEngine;

public class KickPlayerController : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static KickPlayerController mInstance;

    private UIPanel mPanel;
    public GameObject button_getInfo;
    public GameObject button_kick;
    public GameObject button_addFriend;
    public UISprite sprite_back;
    public UISprite sprite_line1;
    public UISprite sprite_line2;

    private int positionID;
    private int friendID;

    void Awake()
    {
        mInstance = this;

        mPanel = gameObject.GetComponent<UIPanel>();
    }
	// Use this for initialization
	void Start () 
    {
        UIEventListener.Get(gameObject).onClick += HideClick;
        UIEventListener.Get(button_getInfo).onClick += ButtonGetInfoClick;
        UIEventListener.Get(button_kick).onClick += ButtonKickClick;
        UIEventListener.Get(button_addFriend).onClick += ButtonAddFriendClick;
	}

    /// <summary>
    /// Leaves friendID and the button layout as the previous Show set them.
    /// </summary>
    public void Show(Vector3 _v, int _num)
    {
        positionID = _num;

        mPanel.enabled = true;
        // Keeps the given x and y and subtracts 100 from z.
        transform.localPosition = _v + new Vector3(0f, 0f, -100f);
    }

    public void Show(Vector3 _v, int _num, bool _isMastClient, int _id)
    {
        positionID = _num;
        friendID = _id;

        mPanel.enabled = true;
        transform.localPosition = _v + new Vector3(0f, 0f, -100f);

        // The master layout uses a 150-high back with three buttons at y 50, 0 and -50. Otherwise
        // the back is 100 high, both lines sit at the centre, and kick moves to y -2500, far
        // outside the back.
        if (_isMastClient)
        {
            sprite_back.transform.localScale = new Vector3(218f, 150f, 1f);
            sprite_line1.transform.localPosition = new Vector3(0f, -25f, 0f);
            sprite_line2.transform.localPosition = new Vector3(0f, 25f, 0f);

            button_getInfo.transform.localPosition = new Vector3(0f, 50f, -0.1f);
            button_addFriend.transform.localPosition = new Vector3(0f, 0f, -0.1f);
            button_kick.transform.localPosition = new Vector3(0f, -50f, -0.1f);
        }
        else
        {
            sprite_back.transform.localScale = new Vector3(218f, 100f, 1f);
            sprite_line1.transform.localPosition = new Vector3(0f, 0f, 0f);
            sprite_line2.transform.localPosition = new Vector3(0f, 0f, 0f);

            button_getInfo.transform.localPosition = new Vector3(0f, 25f, -0.1f);
            button_addFriend.transform.localPosition = new Vector3(0f, -25f, -0.1f);
            button_kick.transform.localPosition = new Vector3(0f, -2500f, -0.1f);
        }
    }

    public void Hide()
    {
        mPanel.enabled = false;
        // Disables the panel and also parks the menu at y 800.
        transform.localPosition = new Vector3(0f, 800f, 0f);
    }

    void ButtonGetInfoClick(GameObject _go)
    {
        LittleRoomController.mInstance.GetPlayerInfo(positionID);
        Hide();
    }

    void ButtonKickClick(GameObject _go)
    {
        LittleRoomController.mInstance.KickPlayerOut(positionID);
        Hide();
    }

    void HideClick(GameObject _go)
    {
        Hide();
    }

    void ButtonAddFriendClick(GameObject _go)
    {
        print("ButtonAddFriendClick");
        // friendID is set only by the four-argument Show.
        RoomInfos.AddFriend(friendID);

        Hide();
    }
}
