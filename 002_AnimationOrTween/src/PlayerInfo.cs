/*
 * Holds the local player's session settings as static fields shared across scenes and never tied
 * to any instance. These include the avatar and weapon choice with their item tables, room and
 * tutorial flags, map and player counts, and the last room's info. Defaults are a "girl" avatar,
 * weapon type "1" and at most 3 players.
 */
using System.Collections;
using UnityEngine;

public class PlayerInfo : MonoBehaviour {

    public static string _avartar = "girl";
    public static string _weaponType = "1";
    public static int _group = 0;
    public static Hashtable weaponHas = new Hashtable();
    public static Hashtable equipmentHas = new Hashtable();
    public static int weapon_ID_Type = 0;
    public static string weaponSprite = "Tex_Weapon_Axe01_D";

    public static bool isMasterRoom = false;

    public static bool isTutorials = false;

    public static string property_0 = string.Empty;
    public static string property_1 = string.Empty;
    public static string property_2 = string.Empty;

    /// <summary>
    /// Starts at 9 until other code changes it.
    /// </summary>
    public static int mapNum = 9;

    public static bool isBackLittleRoom = false;
    public static int totalPlayerCount = 0;
    public static string partical_string = string.Empty;

    public static Hashtable lastRoomInfo = new Hashtable();
    public static int maxPlayerCount = 3;
}
