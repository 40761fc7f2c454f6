/*
 * Keeps a guild's fixed admin slots in three lists, one per role, and fills them from member data.
 * Init must run before each load: it resets the per-list counters and every slot, and tags each
 * slot with its list's role. AddAdmin then writes each admin into the next free slot of the
 * matching list. Clicking any slot records it as the target and opens the full member list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SociatyAdminInfo : MonoBehaviour
{

    public List<SociatyAdmin> viceChairman;
    public List<SociatyAdmin> seniors;
    public List<SociatyAdmin> juniors;

    public SociatyAdmin targetSociatyAdmin;
    /// <summary>
    /// Builds a new list on every read, in the order vice chairmen, seniors, juniors, so adding to
    /// or removing from it leaves the three lists unchanged.
    /// </summary>
    public List<SociatyAdmin> AdminAll
    {
        get
        {
            List<SociatyAdmin> _adminAll = new List<SociatyAdmin>();
            _adminAll.AddRange(viceChairman);
            _adminAll.AddRange(seniors);
            _adminAll.AddRange(juniors);
            return _adminAll;
        }
    }

    /// <summary>
    /// 添加公会管理员信息
    /// </summary>
    public void AddAdmin(SociatyAuthority authority, string nickname, int playerId)
    {
        // Admiral rows go to seniors and ViceAdmiral rows go to juniors; any other role is ignored
        // here.
        switch (authority)
        {
            case SociatyAuthority.ViceChairman:
                print("vicechairman:" + viceChairmanCount + "====" + viceChairman.Count);
                // Once a list's slots are full, further admins of that role are dropped. Example:
                // with two vice chairman slots, a third vice chairman is not shown.
                if (viceChairmanCount < viceChairman.Count)
                {
                    viceChairman[viceChairmanCount].Nickname = nickname;
                    viceChairman[viceChairmanCount].PlayerID = playerId;
                    GameButton.ChangeButton(viceChairman[viceChairmanCount], nickname, AdminNameClick, true);
                    print("juniors:" + viceChairman[viceChairmanCount].PlayerID + "   " + viceChairman[viceChairmanCount].Nickname);
                    viceChairmanCount++;
                }
                break;

            case SociatyAuthority.Admiral:
                print("seniors:" + seniorsCount + "====" + seniors.Count);
                if (seniorsCount < seniors.Count)
                {
                    seniors[seniorsCount].Nickname = nickname;
                    seniors[seniorsCount].PlayerID = playerId;
                    GameButton.ChangeButton(seniors[seniorsCount], nickname, AdminNameClick, true);
                    print("juniors:" + seniors[seniorsCount].PlayerID + "   " + seniors[seniorsCount].Nickname);
                    seniorsCount++;
                }
                break;

            case SociatyAuthority.ViceAdmiral:
                print("juniors:" + juniorCount + "====" + juniors.Count);
                if (juniorCount < juniors.Count)
                {
                    juniors[juniorCount].Nickname = nickname;
                    juniors[juniorCount].PlayerID = playerId;
                    GameButton.ChangeButton(juniors[juniorCount], nickname, AdminNameClick, true);
                    print("juniors:" + juniors[juniorCount].PlayerID + "   " + juniors[juniorCount].Nickname);
                    juniorCount++;
                }
                break;
        }
    }

    public void CheckAuthority(SociatyAuthority authority)
    {
        // For a player ranked below RearAdmiral, every slot button is disabled.
        if (authority < SociatyAuthority.RearAdmiral)
        {
            foreach (SociatyAdmin sociatyAdmin in AdminAll)
            {
                GameButton.Disable(sociatyAdmin);
            }      
        }
    }

    /// <summary>
    /// Index of the next free slot in each list; Init sets all three to zero.
    /// </summary>
    int viceChairmanCount;
    int seniorsCount;
    int juniorCount;

    public void Init()
    {
        juniorCount = 0;
        seniorsCount = 0;
        viceChairmanCount = 0;
        foreach (SociatyAdmin admin in AdminAll)
        {
            admin.InitAdminInfo();
        }
        
        foreach (SociatyAdmin viceChairMan in viceChairman)
        {
            viceChairMan.Authority = SociatyAuthority.ViceChairman;
        }
        foreach (SociatyAdmin admiral in seniors)
        {
            admiral.Authority = SociatyAuthority.Admiral;
        }
        foreach (SociatyAdmin viceAdmiral in juniors)
        {
            viceAdmiral.Authority = SociatyAuthority.ViceAdmiral;
        }
    }
    public void AdminNameClick(GameObject obj)
    {
        print("玩家信息");
        var sociatyAdmin = obj.GetComponent<SociatyAdmin>();
        // The clicked slot is kept in targetSociatyAdmin before the member list opens.
        targetSociatyAdmin = sociatyAdmin;
        SociatyScene.mIns.totalMemberList.Show(new Vector3(0, 0, -20));
    }
}
