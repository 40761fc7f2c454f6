/*
 * Picker popup for filling an admin slot. AddPlayerItems rebuilds the grid from
 * mySociaty.sociatyMembers and adds a trailing N/A entry that clears the slot. Picking an entry
 * sends Promote with the slot's current holder (EXI), the chosen player (PI) and the slot's
 * authority (A). On success, it hides the popup and updates sociatyAdminInfo.targetSociatyAdmin.
 * Showing and hiding the popup toggles the click blocker.
 */
using UnityEngine;
using System.Collections.Generic;

public class TotalMemberList : GamePanel
{
    public UIPanel panel;
	public UIGrid totalMemberListUIGrid;
	public GameObject prefab_Player;

    public SociatyAdminInfo sociatyAdminInfo;
	// Use this for initialization
	void Start () {
        onShow += delegate(bool obj) {
            CannotClick.mInstance.Show(0);
        };

        onHide += delegate(bool obj) {
            CannotClick.mInstance.Hide(0.3f);
        };
	}

    public void AddPlayerItems()
    {
        List<SPlayerItem> items = new List<SPlayerItem>();
        foreach (var r in SociatyScene.mIns.mySociaty.sociatyMembers)
        {
            SPlayerItem item;
            SociatyAuthority authority = (SociatyAuthority)int.Parse(r["A"].ToString());
            // Skips the viewer, anyone at or above the viewer's authority, and any authority below
            // 250. For example, a viewer at 255 sees members from 250 to 254.
            if (int.Parse(r["UI"].ToString()) == Manager.Player.ID || authority >= Manager.Player.Authority || (int)authority < 250) {
                continue;
            }
            // The variable is declared inside the loop, so each OnClick captures its own entry.
            item = new SPlayerItem();
            item.PlayerId = int.Parse(r["UI"].ToString());
            item.Nickname = r["NN"].ToString();
            item.OnClick = delegate(GameObject obj) {
                // If the chosen player already holds another admin slot, that slot's InitAdminInfo
                // runs before the request is sent, whatever the server later answers.
                SociatyAdmin admin = sociatyAdminInfo.AdminAll.Find(s=>s.PlayerID == item.PlayerId);
                if (admin != null)
                {
                    admin.InitAdminInfo();
                }

                System.Collections.Hashtable promoteParams = new System.Collections.Hashtable();
                promoteParams.Add("EXI", sociatyAdminInfo.targetSociatyAdmin.PlayerID);
                promoteParams.Add("PI", item.PlayerId);
                promoteParams.Add("A", (int)sociatyAdminInfo.targetSociatyAdmin.Authority);
                Manager.WebServer.LoadDBCode("Sociaty", "Promote", promoteParams, result => {
                    WebServerStatusCode webResult = WebHelper.ShowResult((WebServerStatusCode)(int.Parse(result)));
                    if (webResult == WebServerStatusCode.Success) {
                        this.Hide(new Vector3(0, 1000, 0));
                        sociatyAdminInfo.targetSociatyAdmin.PlayerID = item.PlayerId;
                        GameButton.ChangeButton(sociatyAdminInfo.targetSociatyAdmin, item.Nickname, sociatyAdminInfo.AdminNameClick, true);
                    }
                });
            };
            items.Add(item);
        }

        SPlayerItem empty = new SPlayerItem();
        empty.Nickname = "N/A";
        empty.PlayerId = 0;
        empty.OnClick = delegate(GameObject obj) {
            System.Collections.Hashtable promoteParams = new System.Collections.Hashtable();
            promoteParams.Add("EXI", sociatyAdminInfo.targetSociatyAdmin.PlayerID);
            promoteParams.Add("PI", empty.PlayerId);
            promoteParams.Add("A", (int)sociatyAdminInfo.targetSociatyAdmin.Authority);
            // Since empty.PlayerId is always 0, both tests reduce to the slot holder being 0, so
            // an already empty slot just closes the popup without a request.
            if ((empty.PlayerId == 0 && sociatyAdminInfo.targetSociatyAdmin.PlayerID == 0) || empty.PlayerId == sociatyAdminInfo.targetSociatyAdmin.PlayerID) {
                this.Hide(new Vector3(0, 1000, 0));
                return;
            }
            Manager.WebServer.LoadDBCode("Sociaty", "Promote", promoteParams, result => {
                WebServerStatusCode webResult = WebHelper.ShowResult((WebServerStatusCode)(int.Parse(result)));
                if (webResult == WebServerStatusCode.Success)
                {
                    this.Hide(new Vector3(0, 1000, 0));
                    // On success, the slot is reset rather than given a new holder.
                    sociatyAdminInfo.targetSociatyAdmin.InitAdminInfo();
                }
            });
        };
        items.Add(empty);

        // The old rows are cleared first so that repeated calls, such as after a kick, don't stack
        // duplicates.
        GameUIGrid.DestoryAllItems(totalMemberListUIGrid);
        GameUIGrid.AddItems<PlayerItem, SPlayerItem>(totalMemberListUIGrid, prefab_Player, items);
    }

    public override UIPanel Panel {
		get {
			return panel;
		}
	}
}
