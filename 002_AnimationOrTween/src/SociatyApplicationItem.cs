/*
 * Shows one pending guild application and builds its right-click menu. The menu always offers a
 * view-info entry. Players ranked above RearAdmiral also get approve and reject entries, which
 * send the decision to the server and then remove this row.
 */
using UnityEngine;
using System.Collections;
using Time = CTime;
public class SociatyApplicationItem : MonoBehaviour,IGameItem<SScociatyApplication>
{
    public UILabel nickname;
    private int _playerLevel;

    public int PlayerID { get; set; }

    public UILabel playerLevel;

    public int PlayerLevel
	{
        get { return _playerLevel; }
        // Setting the level also writes it to the label with an LV prefix, so 12 shows as "LV 12".
        set { _playerLevel = value; playerLevel.text = "LV " + _playerLevel; } }

    private string _nickname;

	public string Nickname
	{
	    get { return _nickname; }
	    set { _nickname = value; nickname.text = _nickname; }
	}


    public void SetItem(SScociatyApplication item)
    {
        PlayerID = item.UserId;
        PlayerLevel = item.UserLevel;
        Nickname = item.NickName;
    }

    public void OnCentextMenu(Vector3 mousePosition)
    {
        // Rows from the previous menu are destroyed first. The count returned sizes the menu
        // background.
        GameUIGrid.DestoryAllItems(SociatyScene.mIns.contextMenu.contextMenuUIGrid);
        int count = AddContextItems();
        SociatyScene.mIns.contextMenu.Show(mousePosition, count);
    }

    int AddContextItems()
    {
        // index counts the rows added: one for a regular player, three when the viewer ranks above
        // RearAdmiral.
        var index = 0;
        var ctx = new SContext();
        ctx.Root = SociatyScene.mIns.contextMenu;
        ctx.ContextItemText = MLocalization.instance.LocalizeByValue("查看信息");
        ctx.Enabled = true;
        ctx.OnClick = (obj) =>
        {
            PlayerShow.mInstance.Initial(PlayerID,Nickname);
            PlayerShow.mInstance.gameObject.transform.localPosition = new Vector3(0, 0, -50);
        };
        index++;
        ItemToContextMenu(ctx);
        if (Manager.Player.Authority > SociatyAuthority.RearAdmiral)
        {
            ctx.ContextItemText = MLocalization.instance.LocalizeByValue("同意加入");
            ctx.OnClick = (obj) =>
            {
                try
                {
                    // The increment and the decrement right after it test whether one more member
                    // fits. If SociatyOutLimitedException is thrown, the click returns before any
                    // request is sent; otherwise the count ends where it started.
                    SociatyScene.mIns.mySociaty.sociatyInfo.MemberCount++;
                    SociatyScene.mIns.mySociaty.sociatyInfo.MemberCount--;
                }
                catch (SociatyOutLimitedException)
                {
                    return;
                }
                var args = new System.Collections.Hashtable();
                args.Add("PI", PlayerID);
                args.Add("SI", Manager.Player.SociatyId);
                // A carries the decision: 1 here approves, and 0 in the reject entry refuses.
                args.Add("A", 1);
                Manager.WebServer.LoadDBCode("Sociaty", "HandleApplication", args, (val) =>    //添加到Sociaty数据库
                {
                    // Only an approval the server reports as done adds to the local member count.
                    var statusCode = (WebServerStatusCode)(int.Parse(val));
                    if (statusCode == WebServerStatusCode.Success)
                        SociatyScene.mIns.mySociaty.sociatyInfo.MemberCount++;
                    WebHelper.ShowResult(statusCode);
                    // The row is destroyed only after the member list has reloaded. The chat sync
                    // and the mail notice are sent whatever status came back.
                    SociatyScene.mIns.mySociaty.GetMembers(() => { Destroy(gameObject); });     //重新加载成员列表
                    PhotonChatNetwork.SyncSociatyId(Manager.Player.SociatyId,PlayerID,SociatyScene.mIns.mySociaty.sociatyInfo.SociatyMessage);   //行会广播
                    PhotonChatNetwork.NewEmail(PlayerID);   //发送提示邮件
                });
            };
            ItemToContextMenu(ctx);
            index++;
            ctx.ContextItemText = MLocalization.instance.LocalizeByValue("拒绝加入");    //拒绝加入请求
            ctx.OnClick = (obj) =>
            {
                var args = new System.Collections.Hashtable();
                args.Add("PI", PlayerID);
                args.Add("SI", Manager.Player.SociatyId);
                args.Add("A", 0);
                Manager.WebServer.LoadDBCode("Sociaty", "HandleApplication", args, (val) =>   //从Sociaty数据库删除
                {
                    var statusCode = (WebServerStatusCode)(int.Parse(val));
                    WebHelper.ShowResult(statusCode);
                    PhotonChatNetwork.NewEmail(PlayerID);
                    // A rejected row is removed at once, without reloading members.
                    Destroy(gameObject);       //从界面上删除
                });
            };
            ItemToContextMenu(ctx);
            index++;
        }
        return index;
    }

    void ItemToContextMenu(SContext ctx)
    {
        // Each call adds one ContextItem, built from the prefab and ctx, to the menu grid.
        GameUIGrid.AddItem<ContextItem, SContext>(SociatyScene.mIns.contextMenu.contextMenuUIGrid,
                                             SociatyScene.mIns.contextMenu.prefab_ContextItem,
                                             ctx);    
    }
}

/// <summary>
/// Data for one application row: the applicant's id, level and nickname.
/// </summary>
public struct SScociatyApplication
{
    public int UserId { get; set; }

    public int UserLevel { get; set; }

    public string NickName { get; set; }
}
