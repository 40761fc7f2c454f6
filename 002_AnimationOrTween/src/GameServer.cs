/*
 * Plain data record for one server: identifier, web URL, host, two port strings and display name.
 */
using UnityEngine;

public class GameServer
{
    public string ID = "0";
    public string HttpUrl = string.Empty;
    public string IP = string.Empty;
    public string PortM = string.Empty;
    public string PortC = string.Empty;

    public string ServerName;
}
