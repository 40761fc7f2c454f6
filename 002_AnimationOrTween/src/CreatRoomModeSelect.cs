/*
 * Declares an empty Photon.MonoBehaviour component with no members of its own.
 */
using UnityEngine;
using DB.Model;


public class CreatRoomModeSelect : Photon.MonoBehaviour {
}
