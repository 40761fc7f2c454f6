/*
 * Puts a Photon player's name into the assigned label when SetPlayerInfo runs.
 */
using UnityEngine;

public class SetRoomPlayerInfo : MonoBehaviour {

	public UILabel name;
    
    void SetPlayerInfo(PhotonPlayer player)
    {
         name.text = player.name;        
    }
}
