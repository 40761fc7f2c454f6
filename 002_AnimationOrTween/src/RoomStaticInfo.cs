/*
 * Holds two static group numbers shared program-wide, both starting at zero.
 */
using UnityEngine;

public class RoomStaticInfo : MonoBehaviour {

    public static int group0 = 0;
    public static int group1;
}
