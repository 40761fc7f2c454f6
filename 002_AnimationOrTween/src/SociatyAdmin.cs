/*
 * One admin slot button holding a player id, a role and a shown name; a zero id marks an empty
 * slot.
 */
using UnityEngine;

public class SociatyAdmin : UIButtonSound
{
    public UILabel nickname;

    public int PlayerID { get; set; }

    public SociatyAuthority Authority { get; set; }

    public string Nickname
    {
        get
        {
            // Empty slots report an empty nickname, even though the label shows N/A.
            return PlayerID != 0 ? nickname.text : string.Empty;
        }

        set
        {
            nickname.text = value;
        }
    }

    /// <summary>
    /// 初始化管理员信息，将所有管理员设置为“暂无”
    /// </summary>
    public void InitAdminInfo()
    {
        PlayerID = 0;
        Nickname = "N/A";
        GameButton.ChangeButton(this, "N/A", SociatyScene.mIns.mySociaty.sociatyAdminInfo.AdminNameClick, true);
    }
}
