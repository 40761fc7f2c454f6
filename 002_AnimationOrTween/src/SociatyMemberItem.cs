/*
 * One row in the member list. SetItem copies an SSociatyMember into properties whose setters push
 * each value to a label or sprite. PlayerID and Nickname are also kept for the context menu in the
 * other half of this partial class. Gender picks an icon name, and Authority picks a rank title
 * that is localized by its source text.
 */
using UnityEngine;

public partial class SociatyMemberItem : MonoBehaviour, IGameItem<SSociatyMember>
{
	public UILabel Lb_Nickname;
	public UILabel Lb_UserLevel;
	public UILabel Lb_CombatPower;
	public UISprite S_Gender;
	public UILabel Lb_Authority;

    /// <summary>
    /// Has no label; it is kept only so the context menu actions know which player the row belongs
    /// to.
    /// </summary>
    public int PlayerID { get; set; }

	string _nickname;
	public string Nickname {
		get {
			return _nickname;
		}
		set {
			_nickname = value;
			Lb_Nickname.text = _nickname;
		}
	}

	int _userLevel;
	public int UserLevel {
		get {
			return _userLevel;
		}
		set {
			_userLevel = value;
			Lb_UserLevel.text = _userLevel.ToString();
		}
	}

	int _combatPower;
	public int CombatPower {
		get {
			return _combatPower;
		}
		set {
			_combatPower = value;
			Lb_CombatPower.text = _combatPower.ToString();
		}
	}

	Gender _gender;
	public Gender Gender {
		get {
			return _gender;
		}
		set {
			_gender = value;
			switch (_gender) {
			case Gender.Male: {
				S_Gender.spriteName = "GUI_Icon_Male";
				break;
			}
			case Gender.Female: {
				S_Gender.spriteName = "GUI_Icon_Female";
				break;
			}
			// Other gender values leave the sprite name unchanged.
			default:
				break;
			}
		}
	}

	SociatyAuthority _authority;
	public SociatyAuthority Authority {
		get {
			return _authority;
		}
		set {
			_authority = value;
			switch (_authority) {
			case SociatyAuthority.Chairman: {
				// The source-language title itself is the value passed to LocalizeByValue.
				Lb_Authority.text = MLocalization.instance.LocalizeByValue("会长");
				break;
			}
			case SociatyAuthority.ViceChairman: {
				Lb_Authority.text = MLocalization.instance.LocalizeByValue("副会长");
				break;
			}
			case SociatyAuthority.Admiral: {
				Lb_Authority.text = MLocalization.instance.LocalizeByValue("上将");
				break;
			}
			case SociatyAuthority.ViceAdmiral: {
				Lb_Authority.text = MLocalization.instance.LocalizeByValue("中将");
				break;
			}
			case SociatyAuthority.RearAdmiral: {
				Lb_Authority.text = MLocalization.instance.LocalizeByValue("少将");
				break;
			}
			case SociatyAuthority.Soldier: {
				Lb_Authority.text = MLocalization.instance.LocalizeByValue("步兵");
				break;
			}
			// Unlisted authority values leave the label text unchanged.
			default:
				break;
			}
		}
	}

	public void SetItem(SSociatyMember item) {
		Nickname = item.NickName;
		UserLevel = item.UserLevel;
		CombatPower = item.CombatPower;
		PlayerID = item.UserId;
		this.Gender = item.Gender;
		Authority = item.Authority;
	}
}
