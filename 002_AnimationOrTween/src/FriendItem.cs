/*
 * Plain data holder pairing a friend ID and level with a GameObject.
 */
using UnityEngine;

public class FriendItem {
    public int Level;
    public GameObject Go;
    public int FriendID;
}
