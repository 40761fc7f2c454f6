/*
 * Skill row whose text depends on Unlocked: SkillName appends an on/off status, and Description
 * appends the bonus and the required level. The Unlocked setter reapplies the colors and re-runs
 * both text setters. Set SkillID, PlusRate and UnlockLevel before the text, or a later toggle
 * rebuilds the text with the old values.
 */
using UnityEngine;
using System.Text;

public class SociatySkillItem : MonoBehaviour {
	public UISprite S_IconName;
	public UILabel Lb_SkillName;
	public UILabel Lb_Description;
	
	string _skillName;
	string _description;
	bool _unlocked;

    public int SkillID { get; set; }
    
	public string SkillName {
		get {
			return _skillName;
		}
		set {
			_skillName = value;
            StringBuilder sb = new StringBuilder();
            sb.Append(_skillName);
            sb.Append("：");
			if (Unlocked) {
				sb.Append(MLocalization.instance.LocalizeByValue("开启"));
			} else {
				sb.Append(MLocalization.instance.LocalizeByValue("未开启"));
			}
			Lb_SkillName.text  = sb.ToString();
		}
	}

	public string Description {
		get {
			return _description;
		}
		set {
			_description = value;
			if (Unlocked) {
                // Skill 5 shows PlusRate as a raw number, while other skills show it as a
                // percentage, so 0.15 becomes 15%.
                if (SkillID == 5)
                {
                    Lb_Description.text = _description + PlusRate + " " + MLocalization.instance.LocalizeByValue("需要公会等级") + UnlockLevel;
                }
                else {
                    Lb_Description.text = _description + (PlusRate * 100) + "%" + MLocalization.instance.LocalizeByValue("需要公会等级") + UnlockLevel;
                }
			} else {
                // When locked, the bonus is left out and only the required level follows the
                // description.
                Lb_Description.text = _description + " " + MLocalization.instance.LocalizeByValue("需要公会等级") + UnlockLevel;
			}
		}
	}

    public int UnlockLevel { get; set; }

    public float PlusRate { get; set; }

	public string IconName {
		get {
			return S_IconName.spriteName;
		}
		set {
			S_IconName.spriteName = value;
			S_IconName.MakePixelPerfect( );
		}
	}

	public bool Unlocked {
		get {
			return _unlocked;
		}
		set {
			_unlocked = value;
			if (_unlocked) {
				S_IconName.color = Color.white;
				Lb_Description.color = Color.white;
				Lb_SkillName.color = Color.white;
			} else {
				S_IconName.color = Color.gray;
				Lb_Description.color = Color.gray;
				Lb_SkillName.color = Color.gray;
			}
			// Re-running the setters refreshes the text with the new state. Before SkillName or
			// Description is first assigned, these calls run with null and print only the
			// suffixes.
			SkillName = _skillName;
			Description = _description;
		}
	}
}
