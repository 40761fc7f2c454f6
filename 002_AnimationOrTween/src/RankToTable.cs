/*
 * Fills a leaderboard grid of NGUI buttons from an array of row dictionaries, one button per row.
 * Rows ranked 1 to 3 go to fixed buttons named Button1 to Button3 using FirstItemClass, and other
 * rows go to "Button" plus their array position plus one, using NormalItemClass. When the grid has
 * no more buttons than rows, missing buttons are cloned from the NO4 template. Icon sprite, score
 * key and click targets all come from static fields on SingleCurrentButton, so those must be set
 * before calling. Once the grid is filled, a scroll bar found by an absolute scene path is moved
 * near its start.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankToTable{
    /// <summary>
    /// Each row is expected to carry "NO" (rank), "NN" (nickname), "ID" and a key equal to
    /// SingleCurrentButton.currentRankType; a missing key throws from the dictionary indexer.
    /// </summary>
    public static void Rank(Dictionary<string, object>[] jsdata,GameObject grid,GameObject NO4)
    {
        // No includeInactive argument is passed, so this only counts buttons whose objects are
        // active now, and it is read once, so clones made below are not in it.
        UIButton[] buttonCount = grid.GetComponentsInChildren<UIButton>();

        // A null array hides every child of the grid and stops, leaving the scroll bar untouched.
        if (jsdata == null)
        {
            for (var i = 0; i < grid.transform.childCount; i++)
            {
                grid.transform.GetChild(i).gameObject.SetActive(false);
            }
            return;
        }

        for (int i = 0; i < jsdata.Length; i++)
        {
            // This compares against the button count taken before the loop, so every row takes the
            // same branch in one call.
            if (buttonCount.Length > jsdata.Length)
            {
                // Ranks "1", "2" and "3" always write to the same named buttons, whatever the
                // row's index is.
                switch (jsdata[i]["NO"].ToString())
                {
                    case "1":
                        GameObject go = grid.transform.Find("Button1").gameObject;
                        go.gameObject.SetActive(true);
                        FirstItemClass item = go.GetComponent<FirstItemClass>();
                        SpliteIconItemClass sp = go.GetComponentInChildren<SpliteIconItemClass>();
                        sp.icon.spriteName = SingleCurrentButton.currentIcon;
                        sp.icon.MakePixelPerfect();
                        item.playerName.text = jsdata[i]["NN"].ToString();
                        item.playerFightingCapacity.text = jsdata[i][SingleCurrentButton.currentRankType].ToString();
                        item.playerID = jsdata[i]["ID"].ToString();


                        break;

                    case "2":
                        GameObject go2 = grid.transform.Find("Button2").gameObject;
                        go2.gameObject.SetActive(true);
                        FirstItemClass item2 = go2.GetComponent<FirstItemClass>();
                        SpliteIconItemClass sp2 = go2.GetComponentInChildren<SpliteIconItemClass>();
                        sp2.icon.spriteName = SingleCurrentButton.currentIcon;
                        sp2.icon.MakePixelPerfect();
                        item2.playerName.text = jsdata[i]["NN"].ToString();
                        item2.playerFightingCapacity.text = jsdata[i][SingleCurrentButton.currentRankType].ToString();
                        item2.playerID = jsdata[i]["ID"].ToString();
                        



                        break;
                    case "3":
                        GameObject go3 = grid.transform.Find("Button3").gameObject;
                        go3.gameObject.SetActive(true);
                        FirstItemClass item3 = go3.GetComponent<FirstItemClass>();
                        SpliteIconItemClass sp3 = go3.GetComponentInChildren<SpliteIconItemClass>();
                        sp3.icon.spriteName = SingleCurrentButton.currentIcon;
                        sp3.icon.MakePixelPerfect();
                        item3.playerName.text = jsdata[i]["NN"].ToString();
                        item3.playerFightingCapacity.text = jsdata[i][SingleCurrentButton.currentRankType].ToString();
                        item3.playerID = jsdata[i]["ID"].ToString();


                        break;
                    default:
                        // Here the button is chosen by array position, not by rank, so row index 5
                        // fills Button6 even if its "NO" is "7".
                        GameObject go4 = grid.transform.Find("Button" + (i + 1)).gameObject;
                        go4.gameObject.SetActive(true);
                        NormalItemClass item4 = go4.GetComponent<NormalItemClass>();
                        SpliteIconItemClass sp4 = go4.GetComponentInChildren<SpliteIconItemClass>();
                        sp4.icon.spriteName = SingleCurrentButton.currentIcon;
                        sp4.icon.MakePixelPerfect();
                        item4.playerName.text = jsdata[i]["NN"].ToString();
                        // The rank text gets a plain "th" suffix, for example "NO" of 12 gives
                        // "12th".
                        item4.th.text = jsdata[i]["NO"].ToString() + "th";
                        item4.playerFightingCapacity.text = jsdata[i][SingleCurrentButton.currentRankType].ToString();
                        item4.playerID = jsdata[i]["ID"].ToString();

                        break;
                }
                // This runs again for every row, but the result is the same each time. It hides
                // the buttons whose number is past the row count, so with 4 rows Button5 and
                // higher are turned off.
                for (int j = 0; j < buttonCount.Length; j++)
                {
                    // Splitting "Button7" on "Button" gives an empty string and "7", so index 1 is
                    // the number. Every counted button must be named this way, or the parse below
                    // throws.
                    string[] aString = buttonCount[j].name.Split(new string[] { "Button" }, System.StringSplitOptions.None);
                    if (int.Parse(aString[1]) > jsdata.Length)
                    {
                        buttonCount[j].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Reached when rows are at least as many as the counted active buttons, so later
                // rows may have no button yet.
                switch (jsdata[i]["NO"].ToString())
                {
                    case "1":

                        GameObject go = grid.transform.Find("Button1").gameObject;
                        go.gameObject.SetActive(true);
                        FirstItemClass item = go.GetComponent<FirstItemClass>();
                        SpliteIconItemClass ss = go.GetComponentInChildren<SpliteIconItemClass>();
                        ss.icon.spriteName = SingleCurrentButton.currentIcon;
                        ss.icon.MakePixelPerfect();
                        item.playerName.text = jsdata[i]["NN"].ToString();
                        item.playerFightingCapacity.text = jsdata[i][SingleCurrentButton.currentRankType].ToString();
                        item.playerID = jsdata[i]["ID"].ToString();

                        break;
                    case "2":

                        GameObject go2 = grid.transform.Find("Button2").gameObject;
                        go2.gameObject.SetActive(true);
                        FirstItemClass item2 = go2.GetComponent<FirstItemClass>();
                        SpliteIconItemClass ss2 = go2.GetComponentInChildren<SpliteIconItemClass>();
                        ss2.icon.spriteName = SingleCurrentButton.currentIcon;
                        ss2.icon.MakePixelPerfect();
                        item2.playerName.text = jsdata[i]["NN"].ToString();
                        item2.playerFightingCapacity.text = jsdata[i][SingleCurrentButton.currentRankType].ToString();
                        item2.playerID = jsdata[i]["ID"].ToString();


                        break;
                    case "3":

                        GameObject go3 = grid.transform.Find("Button3").gameObject;
                        go3.gameObject.SetActive(true);
                        FirstItemClass item3 = go3.GetComponent<FirstItemClass>();
                        SpliteIconItemClass ss3 = go3.GetComponentInChildren<SpliteIconItemClass>();
                        ss3.icon.spriteName = SingleCurrentButton.currentIcon;
                        ss3.icon.MakePixelPerfect();
                        item3.playerName.text = jsdata[i]["NN"].ToString();
                        item3.playerFightingCapacity.text = jsdata[i][SingleCurrentButton.currentRankType].ToString();
                        item3.playerID = jsdata[i]["ID"].ToString();


                        break;

                    default:
                        // An existing button, even an inactive one that was not counted, is reused
                        // before any clone is made.
                        if (grid.transform.Find("Button" + (i + 1)) != null)
                        {
                            GameObject go4 = grid.transform.Find("Button" + (i + 1)).gameObject;
                            go4.gameObject.SetActive(true);
                            NormalItemClass item4 = go4.GetComponent<NormalItemClass>();
                            SpliteIconItemClass ss4 = go4.GetComponentInChildren<SpliteIconItemClass>();
                            ss4.icon.spriteName = SingleCurrentButton.currentIcon;
                            ss4.icon.MakePixelPerfect();
                            item4.playerName.text = jsdata[i]["NN"].ToString();
                            item4.th.text = jsdata[i]["NO"].ToString() + "th";
                            item4.playerFightingCapacity.text = jsdata[i][SingleCurrentButton.currentRankType].ToString();
                            item4.playerID=jsdata[i]["ID"].ToString();
                        }
                        else
                        {
                            // A new button is cloned from the NO4 template for each row position
                            // that has no button in the grid.
                            GameObject childObj = Object.Instantiate(NO4) as GameObject;

                            // On click, the clone's player ID and nickname are copied into
                            // SingleCurrentButton before the tips popup opens, so the popup reads
                            // them from there.
                            UIEventListener.Get(childObj).onClick = (ob) =>
                                {
                                    FirstItemClass childItem = childObj.GetComponent<FirstItemClass>();
                                    SingleCurrentButton.currentPlayerID = childItem.playerID;
                                    SingleCurrentButton.currentPlayerNickname = childItem.playerName.text;
                                    TipsController.Show();
                                };


                            childObj.gameObject.SetActive(true);
                            // Setting the parent after cloning makes the position set below
                            // relative to the grid, like the template's position.
                            childObj.transform.parent = grid.transform;
                            // Each clone sits 80 units lower per index past 3. For example, index
                            // 4 (Button5) gets NO4's y minus 80, and index 6 gets y minus 240.
                            childObj.transform.localPosition = new Vector3(NO4.transform.localPosition.x,
                                NO4.transform.localPosition.y -
                                (i - 3)*80, NO4.transform.localPosition.z);
                            // The scale is reset to 1 so the clone matches its siblings after
                            // being reparented.
                            childObj.transform.localScale = new Vector3(1, 1, 1);

                            NormalItemClass childItem1 = childObj.GetComponent<NormalItemClass>();
                            SpliteIconItemClass ss5 = childObj.GetComponentInChildren<SpliteIconItemClass>();
                            ss5.icon.spriteName = SingleCurrentButton.currentIcon;
                            ss5.icon.MakePixelPerfect();

                            childItem1.playerName.text = jsdata[i]["NN"].ToString();
                            childItem1.playerFightingCapacity.text = jsdata[i][SingleCurrentButton.currentRankType].ToString();
                            childItem1.th.text = jsdata[i]["NO"] + "th";
                            // The clone takes the name the lookup above uses, so later calls find
                            // and reuse it instead of cloning again.
                            childObj.name = "Button" + (i + 1);
                            childItem1.playerID = jsdata[i]["ID"].ToString();
                        }
                        break;
                }
            }
        }

        // This needs that exact hierarchy in the scene; if the object is missing, the next line
        // throws.
        GameObject target = GameObject.Find("Camera/Panel/Anchor/Panel-ClipView/ScrollBar");
        UIScrollBar bar=target.GetComponent<UIScrollBar>();
        // The scroll bar is set to a small fixed value after each refresh instead of keeping the
        // user's scroll position.
        bar.scrollValue = 0.02f;


    }

    
}
