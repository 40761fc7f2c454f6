/*
 * Wraps the nested GameType enum, with values Random and ReLife.
 */
using UnityEngine;

public class GameEnums : MonoBehaviour {

    public enum GameType
    {
        Random,
        ReLife,
    }
}
