/*
 * Builds the right-click menu for a member row. OnCentextMenu clears the shared menu grid, adds
 * the entries, and then shows the menu sized by how many were added. View info is always added,
 * add-friend only for other players, and kick only when the viewer is Chairman. A successful kick
 * updates the cached members, the member picker, any admin slot, and the count, then destroys this
 * row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class SociatyMemberItem : MonoBehaviour, IGameItem<SSociatyMember>
{
    public void OnCentextMenu(Vector3 mousePosition)
    {
        GameUIGrid.DestoryAllItems(SociatyScene.mIns.contextMenu.contextMenuUIGrid);
        int count = AddContextItems();
        SociatyScene.mIns.contextMenu.Show(mousePosition, count);
    }

    int AddContextItems()
    {
        int count = 0;
        // The same variable is partly reassigned for each entry, so the Root and Enabled values
        // set for the first entry carry over to the later ones.
        SContext item;
// 查看信息
        item = new SContext();
        item.Root = SociatyScene.mIns.contextMenu;
        item.ContextItemText = MLocalization.instance.LocalizeByValue("查看信息");
        item.Enabled = true;
        item.OnClick = delegate(UnityEngine.GameObject obj) {
            PlayerShow.mInstance.Initial(PlayerID, Nickname);
            PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3(0, 0, -50);
        };
        // The count is returned to size the menu: viewing yourself gives 1, and a Chairman viewing
        // someone else gives 3.
        count++;
        ItemToContextMenu(item);

		if(Manager.Player.ID != PlayerID) {
// 加为好友
			item.ContextItemText = MLocalization.instance.LocalizeByValue("加为好友");
			item.OnClick = delegate(GameObject obj) {
				ContactHelper.AddFriend( Manager.Player.ID, PlayerID );
			};
			count++;
			ItemToContextMenu( item );

			if( Manager.Player.Authority == SociatyAuthority.Chairman ) {
				// 踢出公会
				item.ContextItemText = MLocalization.instance.LocalizeByValue("踢出公会");
				item.OnClick = delegate(GameObject obj) {
					System.Collections.Hashtable quitParams = new System.Collections.Hashtable();
					quitParams.Add ("PI", PlayerID);
					Manager.WebServer.LoadDBCode ("Sociaty", "QuitSociaty", quitParams, result => {
						WebServerStatusCode webResult = WebHelper.ShowResult((WebServerStatusCode)(int.Parse (result)));
						if (webResult == WebServerStatusCode.Success) {
							EmailSceneController.SendSociatyKickedEmail(Nickname, Manager.Player.Sociaty);

							List<Dictionary<string, object>> members = SociatyScene.mIns.mySociaty.sociatyMembers;
							// Matches on the cached UI field. If no member matches, Find yields
							// null, Remove returns false, and none of the local updates below run.
							Dictionary<string, object> member = members.Find(r => int.Parse(r["UI"].ToString()) == PlayerID);
							if (members.Remove(member)) {
								SociatyScene.mIns.totalMemberList.AddPlayerItems();
								SociatyAdmin admin = SociatyScene.mIns.mySociaty.sociatyAdminInfo.AdminAll.Find(r=>r.PlayerID == PlayerID);
								if (admin != null)
								{
									admin.InitAdminInfo();
								}
                                // The setter rechecks the level cap, but the stored count never
                                // exceeds the cap, so decrementing cannot throw here.
                                SociatyScene.mIns.mySociaty.sociatyInfo.MemberCount--;
								
								// Passes 0 as the kicked player's sociaty ID, the same value
								// CheckMySociaty treats as having no sociaty.
								PhotonNetwork.SyncSociatyId(0, PlayerID, string.Empty);
								Destroy (this.gameObject);
							}

						}
					});
				};
				ItemToContextMenu (item);
				count++;

			}
		}

        return count;
    }

    /// <summary>
    /// Instantiates a ContextItem from the menu prefab into the menu grid, bound to ctx.
    /// </summary>
    void ItemToContextMenu(SContext ctx)
    {
        GameUIGrid.AddItem<ContextItem, SContext>(SociatyScene.mIns.contextMenu.contextMenuUIGrid, SociatyScene.mIns.contextMenu.prefab_ContextItem, ctx);
    }


}
