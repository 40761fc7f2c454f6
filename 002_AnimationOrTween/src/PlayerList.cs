/*
 * Plain data holder for one listed player's ID, name and stats.
 */
using UnityEngine;

public class PlayerList
{
    public int ID;
    public string Name;
    public int Lever;
    public int Abblity;
    public string Socity;
    public int Gender;
}
