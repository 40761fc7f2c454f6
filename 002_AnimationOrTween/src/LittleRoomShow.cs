using UnityEngine;

/// <summary>
/// One seat of the small room. SetShow fills it from the RoomShow object that sits there (its
/// instantiation data: 4 the name, 7 the player id, negative for a robot); IsReady marks the
/// seat ready, the room master's with its own sign; KickPlayer sends the seat's player out and
/// empties it. A seat whose RoomShow object went (its player left the room) empties itself.
/// </summary>
public class LittleRoomShow : MonoBehaviour
{
	public UILabel label_Name;
	public GameObject sprite_Ready;
	public GameObject sprite_Master;

	public GameObject player;
	public int ID;
	public bool isReady;

	public void SetShow(object[] info, GameObject go)
	{
		player = go;
		ID = (int)info[7];
		label_Name.text = (string)info[4];
	}

	public void IsReady(bool _isReady, bool _isMastClient)
	{
		isReady = _isReady;
		sprite_Ready.SetActive(_isReady && !_isMastClient);
		sprite_Master.SetActive(_isReady && _isMastClient);
	}

	public void KickPlayer()
	{
		if (player != null)
		{
			player.GetComponent<PlayerInTheRoom>().KickYou();
		}
		HideShow();
	}

	void Update()
	{
		if (ID != 0 && player == null)
		{
			HideShow();
		}
	}

	public void HideShow()
	{
		player = null;
		ID = 0;
		label_Name.text = string.Empty;
		IsReady(false, false);
	}
}
