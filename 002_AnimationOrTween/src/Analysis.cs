/*
 * Draws a fixed on-screen label each GUI pass that shows the count of PhotonNetwork.PlayerList.
 */
using System;
using UnityEngine;

public class Analysis : MonoBehaviour
{
    void OnGUI( )
    {
        GUI.Label(new Rect(100, 100, 500, 30), "当前在线人数:" + PhotonNetwork.PlayerList.Count);
    }
}
