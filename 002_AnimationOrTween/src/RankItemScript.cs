/*
 * Holds the small pieces of the ranking rows. TranListBack toggles a target's vertical scale on
 * each click. The item classes carry row labels and player IDs. SingleCurrentButton keeps the
 * static selection shared by ranking screens.
 */
using System.Collections;
using UnityEngine;

//从上到下排名自适应
public class TranListBack : MonoBehaviour
{
    public Transform tt;
    private bool b = false;
    IEnumerator OnClick()
    {
        if (!b)
        {
            // The first click shrinks y to 36, and the next restores it to 170; b alternates the
            // two.
            iTween.ScaleTo(tt.gameObject, iTween.Hash("y", 36, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
            yield return new WaitForSeconds(0.0f);
        }
        else
        {
            iTween.ScaleTo(tt.gameObject, iTween.Hash("y", 170, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
            yield return new WaitForSeconds(0.2f);
        }
        b = !b;
    }
}

public class FirstItemClass : MonoBehaviour
{
    public UILabel playerName;
    public UILabel playerFightingCapacity;


    /// <summary>
    /// 玩家的ID号
    /// </summary>
    public string playerID;
     
}

public class NormalItemClass : MonoBehaviour
{
    public UILabel playerName;
    public UILabel playerFightingCapacity;
    public UILabel th;

    /// <summary>
    /// 玩家ID
    /// </summary>
    public string playerID;
}

/// <summary>
/// Plain static state, read and written by the ranking rows and by InitOfRankList.
/// </summary>
public class SingleCurrentButton
{
    /// <summary>
    /// 当前选中的Button 
    /// </summary>
    public static string currentPlayerID;
    public static string currentPlayerNickname;

    /// <summary>
    /// These defaults are the values InitOfRankList restores when its screen is destroyed.
    /// </summary>
    public static string currentRankType = "CB";
    public static string currentInterval = "T";

    public static string currentIcon = "GUI_Font_CombatCapacity";
}

public class SpliteIconItemClass : MonoBehaviour
{
    public UISprite icon;
}
