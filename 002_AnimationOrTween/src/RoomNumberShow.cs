/*
 * Shows the current Photon room name on this object's label, once at Start if already in a room
 * and again on each OnJoinedRoom callback.
 */
using UnityEngine;

public class RoomNumberShow : Photon.MonoBehaviour
{
    private UILabel label;
	// Use this for initialization
	void Start () 
    {
        label = gameObject.GetComponent<UILabel>();
        if (PhotonNetwork.room != null)
        {
            label.text = PhotonNetwork.room.name;
        }
	}

    void OnJoinedRoom()
    {
        if (PhotonNetwork.room != null)
        {
            label.text = PhotonNetwork.room.name;
        }
    }
}
