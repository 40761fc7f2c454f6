/*
 * Builds one locked skill entry per guild skill on start. On each Show it slides the panel in,
 * shows CannotClick and unlocks the entries whose unlock level the guild has reached. Unlocked
 * entries take their rate from the player's skill bonuses. Hide slides the panel away and calls
 * HidePanel when the move ends.
 */
using DB.Model;
using UnityEngine;

public class SkillListController : GamePanel
{
    public SociatySkillItem skillItem;
    public GameObject uigrid;
    public UIPanel panel;
    void Start () {
        AddSkillItems();
    }

    private void AddSkillItems()
    {
        foreach (SociatySkill sociatySkill in GetInfosFromWebServer.sociatySkill)
        {
            var skillObject =
                (SociatySkillItem)Instantiate(skillItem);
            skillObject.gameObject.transform.parent = uigrid.transform;
            skillObject.UnlockLevel = sociatySkill.UnlockSociatyLevel;
            // Every entry starts locked with a 0.05 rate. Show replaces both once the guild level
            // is known.
            skillObject.Unlocked = false;
            skillObject.IconName = sociatySkill.IconName;
            skillObject.SkillID = sociatySkill.ID;
            skillObject.SkillName = sociatySkill.SkillName;
            skillObject.PlusRate = 0.05f;
            skillObject.Description = sociatySkill.Description;
            skillObject.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            skillObject.gameObject.transform.localScale = new Vector3(1, 1, 1);
        }
        // Reposition runs once, after all entries are parented, so the grid lays them out
        // together.
        uigrid.GetComponent<UIGrid>().Reposition();
    }
    public void Show()
    {
        panel.enabled = true;
        iTween.MoveTo(gameObject, 
            iTween.Hash("y", 0f, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
        CannotClick.mInstance.Show();
        var items = uigrid.GetComponentsInChildren<SociatySkillItem>();
        foreach (var skillItems in items)
        {
            // Example: a guild at level 3 unlocks entries with unlock level 1 to 3 and locks the
            // higher ones.
            if (skillItems.UnlockLevel <= (SociatyScene.mIns.mySociaty.sociatyInfo.SociatyLevel))
            {
                CheckSkillPlus(skillItems);
                skillItems.Unlocked = true;
            }
            else
            {
                skillItems.Unlocked = false;
            }
        }
        
        IsShow = true;
    }

    void CheckSkillPlus(SociatySkillItem m)
    {
        // SkillID is read as a SociatySkillType. IDs outside the four cases keep their current
        // rate.
        var skill = (SociatySkillType)m.SkillID;
        switch (skill)
        {
            case SociatySkillType.GoldPlus:
                m.PlusRate = Manager.Player.SociatySkillPlus.GoldPlus;
                break;
            case SociatySkillType.ExpPlus:
                m.PlusRate = Manager.Player.SociatySkillPlus.ExpPlus;
                break;
            case SociatySkillType.SmithyPlus:
                m.PlusRate = Manager.Player.SociatySkillPlus.SmithyPlus;
                break;
            case SociatySkillType.MobilityPlus:
                m.PlusRate = Manager.Player.SociatySkillPlus.MobilityPlus;
                break;
        }
    }
    public void Hide()
    {
        IsShow = false;
        // The move to local y 1000 takes 0.3 seconds, and then HidePanel is sent to this object.
        iTween.MoveTo(gameObject,
            iTween.Hash("y", 1000f, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, 
            "islocal", true, "oncomplete", "HidePanel"));
    }

    public override UIPanel Panel
    {
        get { return panel; }
    }
}
