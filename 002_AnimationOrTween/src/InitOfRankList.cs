/*
 * Fills a ranking screen from the cached list that matches the current rank type and interval.
 * Rows 0 to 2 go into the fixed NO1 to NO3 items and row 3 goes into the NO4 template. Each later
 * row goes into a copy of NO4, placed 80 units lower per row. Destroying the screen resets the
 * shared selection back to its defaults.
 */
using UnityEngine;
using System.Collections.Generic;

public class InitOfRankList : MonoBehaviour
{
    public GameObject grid;
    public GameObject NO1;
    public GameObject NO2;
    public GameObject NO3;
    public GameObject NO4;

    public UILabel totalRank;
    public UILabel weekRank;
    public UILabel monthRank;
    public Camera cam;
    public GameObject friendTips;

    void OnDestroy()
    {
        // Resetting here means the next ranking screen opens on the default type and interval.
        SingleCurrentButton.currentRankType = "CB";
        SingleCurrentButton.currentInterval = "T";
    }

    // Use this for initialization
    void Start()
    {
        WaitRota.mInstance.Hide();
        // The total tab is highlighted because the reset defaults select the total interval.
        totalRank.color = Color.white;
        weekRank.color = Color.gray;
        monthRank.color = Color.gray;

        Dictionary<string, object>[] jsdata = RankController.FindCurrentJsonData(SingleCurrentButton.currentRankType, SingleCurrentButton.currentInterval);
        // No lists (the server's "0" while no role exists): every row hidden, as RankToTable does on a tab.
        if (jsdata == null)
        {
            RankToTable.Rank(jsdata, grid, NO4);
            return;
        }

        //排名前三特殊处理
        for (int i = 0; i < jsdata.Length; i++)
        {
            switch (i)
            {
                case 0:
                    FirstItemClass item =NO1.GetComponent<FirstItemClass>();
                    item.playerName.text = jsdata[i]["NN"].ToString();
                    item.playerFightingCapacity.text = jsdata[i]["CB"].ToString();
                    item.playerID = jsdata[i]["ID"].ToString();
                    break;
                case 1:
                    FirstItemClass item2 = NO2.GetComponent<FirstItemClass>();
                    item2.playerName.text = jsdata[i]["NN"].ToString();
                    item2.playerFightingCapacity.text = jsdata[i]["CB"].ToString();
                    item2.playerID = jsdata[i]["ID"].ToString();
                    break;
                case 2:
                    FirstItemClass item3 = NO3.GetComponent<FirstItemClass>();
                    item3.playerName.text = jsdata[i]["NN"].ToString();
                    item3.playerFightingCapacity.text = jsdata[i]["CB"].ToString();
                    item3.playerID = jsdata[i]["ID"].ToString();
                    break;
                case 3:
                    NormalItemClass item4 = NO4.GetComponent<NormalItemClass>();
                    item4.playerName.text = jsdata[i]["NN"].ToString();
                    item4.playerFightingCapacity.text = jsdata[i]["CB"].ToString();
                    // The rank number comes from the row's NO value, with "th" appended for every
                    // rank.
                    item4.th.text = jsdata[i]["NO"].ToString()+"th";
                    item4.playerID= jsdata[i]["ID"].ToString();
                    break;
                default:
                    // Rows beyond the fourth are clones of the NO4 template, so they inherit its
                    // layout and components.
                    GameObject childObj = Instantiate(NO4) as GameObject;
                     
                    // The handler reads the clone's item when clicked, stores its player ID and
                    // nickname in SingleCurrentButton, and then opens the tips.
                    UIEventListener.Get(childObj).onClick = go =>
                    {
                        NormalItemClass childItem = childObj.GetComponent<NormalItemClass>();
                        SingleCurrentButton.currentPlayerID = childItem.playerID;
                        SingleCurrentButton.currentPlayerNickname = childItem.playerName.text;
                        TipsController.Show();
                    };

                    // The clone is parented to the grid before it is placed, so its localPosition
                    // is in the grid's space.
                    childObj.transform.parent = grid.transform;
                    // The y value steps down 80 per row after the template. For example, i = 4
                    // lands 80 below NO4 and i = 5 lands 160 below.
                    childObj.transform.localPosition = new Vector3(NO4.transform.localPosition.x,
                        NO4.transform.localPosition.y - (i - 3) * 80, NO4.transform.localPosition.z);
                    childObj.transform.localScale = new Vector3(1, 1, 1);

                    NormalItemClass childItem1 = childObj.GetComponent<NormalItemClass>();
                    childItem1.playerName.text = jsdata[i]["NN"].ToString();
                    childItem1.playerFightingCapacity.text = jsdata[i]["CB"].ToString();
                    childItem1.th.text = jsdata[i]["NO"] + "th";
                    // The name uses the 1-based row, so i = 4 becomes "Button5".
                    childObj.name = "Button" + (i + 1);
                    childItem1.playerID = jsdata[i]["ID"].ToString();
                    break;
            }
        }
    }
}
