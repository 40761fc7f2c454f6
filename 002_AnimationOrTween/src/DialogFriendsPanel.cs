/*
 * Shows a slide-in list of friends whose IDs are in PhotonNetwork.PlayerList, for inviting them to
 * the current room. Show rebuilds rows from ContactController.Friends through Bind, destroys rows
 * for offline IDs, and moves the panel in with iTween; Hide, or a click on the panel itself, moves
 * it out. Clicking a row checks levels and sends a type-3 chat message naming the room. fs maps a
 * friend user ID to its row so that OnLine can restore or remove a single row.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogFriendsPanel : MonoBehaviour {

    public GameObject copy;

    public UIGrid grid;

    public static DialogFriendsPanel mInstance;

    /// <summary>
    /// Rows destroyed by Show stay in here; after destruction they compare equal to null, which
    /// OnLine's null test skips.
    /// </summary>
    Dictionary<int, GameObject> fs = new Dictionary<int, GameObject>();

	void Start () {
        mInstance = this;
	    //黑色背景监听事件
        UIEventListener.Get(gameObject).onClick += new UIEventListener.VoidDelegate(ClickHide);
	
	}
	
	/// <summary>
	/// Lays the grid out again every frame, so any reparenting shows up without waiting.
	/// </summary>
	void Update () {
        grid.repositionNow = true;
	}

    void ClickHide(GameObject _go) { 
        Hide();
    }

    /// <summary>
    /// 显示面板
    /// </summary>
    public void Show() {
        //由于每次在服务器上的新数据，因此每次显示该面板需要重新绑定
        Bind();
        // Rows are named by friend user ID, so the name doubles as the PlayerList key.
        foreach( GameObject go in fs.Values){
            if (go == null) continue;
            if (!PhotonNetwork.PlayerList.ContainsKey(int.Parse(go.name)))
            {
                DestroyObject(go);
            }
            else {
                go.transform.parent = grid.gameObject.transform;
                go.transform.localScale = new Vector3(17, 17, 1);
                go.transform.localPosition = new Vector3(0, 0, 0);
            }
        }
        grid.repositionNow = true;
        // Slides to local x=0 over 0.5 s; Hide sends it back to x=1000.
        iTween.MoveTo(gameObject,iTween.Hash("x",0,"z",-40,"time",0.5f,"easetype","easeInOutBack","islocal",true));
    }

    public void Hide() {
        iTween.MoveTo(gameObject, iTween.Hash("x", 1000, "z", -40, "time", 0.5f, "easetype", "easeInOutBack", "islocal", true));
    }

    /// <summary>
    /// Type 1 reattaches and rescales a row that still exists; type 0 destroys the row and removes
    /// its entry. A destroyed row comes back only at the next Show.
    /// </summary>
    public void OnLine(int id, int type)
    {
        if (type == 1)
        {
            if (fs.ContainsKey(id) && fs[id] != null)
            {
                fs[id].transform.parent = grid.transform;
                fs[id].transform.localScale = new Vector3(17, 17, 1);
                grid.repositionNow = true;
            }
        }
        else if (type == 0)
        {
            if (fs.ContainsKey(id))
            {
                Destroy(fs[id]);
                fs.Remove(id);
                grid.repositionNow = true;
            }
            
        }
    }

    /// <summary>
    /// Does nothing while Friends is null. It binds records of every type, blacklist included,
    /// since FT is not read.
    /// </summary>
    void Bind() {
        List<Dictionary<string, object>> Friends = ContactController.Friends;
        if (Friends == null) return;

        // Destroy waits until the end of the frame, so childCount and the indices stay stable
        // through this loop.
        for (int i = 0; i < grid.transform.childCount; i++) {
            DestroyObject(grid.transform.GetChild(i).gameObject);
        }
        fs.Clear();
        for (int i = 0; i < Friends.Count; i++)
        {
            int FriendID = int.Parse(Friends[i]["FUI"].ToString());
            string NickName = Friends[i]["NN"].ToString();
            string Level = Friends[i]["UL"].ToString();
            
            GameObject go = Manager.CreateGameObject(copy,grid.gameObject);
            go.transform.localScale = new Vector3(17, 17, 1);
            UILabel lab = go.GetComponent<UILabel>();

            // The click handler parses the level back out of this text, so the "LV" prefix and the
            // space after the number must stay.
            lab.text = "LV" + Level + "   " + NickName;
            go.name = FriendID.ToString();

            UIEventListener.Get(go).onClick = delegate(GameObject go1)
            {

                Hide();
                //检查下等级的
                if (Manager.Player.IsFB)
                {
                    string label = go1.GetComponent<UILabel>().text;
                    // For example, "LV12   Bob" → "LV12" → 12.
                    int level = int.Parse(label.Substring(0, label.IndexOf(' ')).Replace("LV", string.Empty));
                    // When CheckLevel fails it shows its own tip first, then this one follows.
                    if (!CheckLevel(FBController.mySelf.CutID, level)) {
                        TextTip.mInstance.Show("好友等级过低,不能参加此副本!");
                        return;
                    }
                    // The body joins player ID, room name, "pve" and difficulty with commas; the
                    // row name passed last is the friend user ID.
                    PhotonChatNetwork.MessageSend(3, Manager.Player.ID.ToString() + "," + PhotonNetwork.room.name + ",pve," + FBController.difficulty, Manager.Player.NeckName, go1.name);
                }
                else
                {
                    string labelText = go1.GetComponent<UILabel>().text;
                    int friendLevel =  int.Parse(labelText.Substring(0, labelText.IndexOf(' ')).Replace("LV", string.Empty));
                    if (LobbyController.CanBeJoinPVP(BaseAttributes.UserLevel, friendLevel))
                    {
                        PhotonChatNetwork.MessageSend(3, Manager.Player.ID.ToString() + "," + PhotonNetwork.room.name + ",pvp", Manager.Player.NeckName, go1.name);
                    }
                    else {
                        TextTip.mInstance.Show("等级不匹配!");
                        return;
                    }
                }
                TextTip.mInstance.Show("邀请已经发出!");
            };
            // A repeated friend ID replaces the entry; the earlier row stays in the grid but can
            // no longer be reached through fs.
            if (!fs.ContainsKey(FriendID))
            {
                fs.Add(FriendID, go);
            }
            else {
                fs[FriendID] = go;
            }
        }
        grid.repositionNow = true;
    }
	/// <summary>
    /// 检查当前玩家是否可以进入副本；
    /// </summary>
    /// <param name="CutID">副本ID</param>
    /// <param name="level">玩家等级</param>
    /// <returns></returns>
    public bool CheckLevel(int CutID, int level)
    {
        // Returns false and shows a tip when level is below the minimum. Three fixed ID groups
        // need 50, 55 or 60 and return at once on failure. Otherwise the remainder of CutID by
        // FBController.mapCount picks a minimum from 5 to 40, and remainders with no branch, such
        // as 1, need none. For example, CutID 20 at level 48 fails on 50, while at level 52 it
        // goes on to the remainder test.
        bool ret = true;
        if (CutID == 19 || CutID == 20 || CutID == 21)
        {
			if (level < 50)
            {
                TextTip.mInstance.Show("等级不够,开启此副本最底等级:","50!" );
				ret = false;
                return ret;
			}
		}
        if (CutID == 23 || CutID == 25 || CutID == 27)
        {
			if (level < 55)
            {
                TextTip.mInstance.Show("等级不够,开启此副本最底等级:","55!" );
				ret = false;
                return ret;
			}
		}
        if (CutID == 22 || CutID == 24 || CutID == 26)
        {
			if (level < 60)
            {
                TextTip.mInstance.Show("等级不够,开启此副本最底等级:","60!" );
				ret = false;
                return ret;
			}
		}

		//检查是第几张刺藤
		if (CutID % FBController.mapCount == 3)
        {
			if( level < 5 )
            {
                TextTip.mInstance.Show("等级不够,开启此副本最底等级:","5!" );
                ret = false;
			}
		}
        else if (CutID % FBController.mapCount == 2)
        {
			if (level < 10)
            {
                TextTip.mInstance.Show("等级不够,开启此副本最底等级:","10!" );
                ret = false;
			}
		}
        else if (CutID % FBController.mapCount == 5)
        {
			if (level < 15)
            {
                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "15!");
                ret = false;
			}
		}
        else if (CutID % FBController.mapCount == 0)
        {
			if (level < 20)
            {
                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "20!");
                ret = false;
			}
		}
        else if (CutID % FBController.mapCount == 7)
        {
			if (level < 25)
            {
                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "25!");
                ret = false;
			}
		}
        else if (CutID % FBController.mapCount == 4)
        {
			if (level < 30)
            {
                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "30!");
                ret = false;
			}
		}
        else if (CutID % FBController.mapCount == 8)
        {
			if (level < 35)
            {
                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "35!");
                ret = false;
			}
		}
        else if (CutID % FBController.mapCount == 6)
        {
			if (level < 40)
            {
                TextTip.mInstance.Show("等级不够,开启此副本最底等级:", "40!");
                ret = false;
			}
		}
		return ret;
	}
}
