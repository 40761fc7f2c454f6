/*
 * Ranking row whose setters write each value into its label. RankNo switches between a medal
 * sprite and a text label.
 */
using UnityEngine;

public class SociatyRankItem : MonoBehaviour {
	public UILabel Lb_RankNum;
	public UISprite S_RankNum;
	public UILabel Lb_SociatyName;
	public UILabel Lb_SociatyLevel;
	public UILabel Lb_Prestige;

    public int SociatyID { get; set; }

	int _rankNo;
	public int RankNo {
		get {
			return _rankNo;
		}
		set {
			_rankNo = value;
			// Ranks 1 to 3 show the sprite. Rank 0 or below also takes this branch, but matches no
			// case and keeps the previous sprite name.
			if( _rankNo <= 3 ) {
				Lb_RankNum.gameObject.SetActive( false );
				S_RankNum.gameObject.SetActive( true );
				switch (_rankNo) {
				case 1: {
					S_RankNum.spriteName = "GUI_Icon_No1";
					break;
				}
				case 2: {
					S_RankNum.spriteName = "GUI_Icon_No2";
					break;
				}
				case 3: {
					S_RankNum.spriteName = "GUI_Icon_No3";
					break;
				}
				default:
					break;
				}
			} else {
				S_RankNum.gameObject.SetActive( false );
				Lb_RankNum.gameObject.SetActive( true );
				// The suffix is always "th", so rank 4 shows "4th" and rank 21 shows "21th".
				Lb_RankNum.text = _rankNo + "th";
			}
		}
	}

	string _sociatyName;
	public string SociatyName {
		get {
			return _sociatyName;
		}
		set {
			_sociatyName = value;
			Lb_SociatyName.text = _sociatyName;
		}
	}

	int _sociatyLevel;
	public int SociatyLevel {
		get {
			return _sociatyLevel;
		}
		set {
			_sociatyLevel = value;
			Lb_SociatyLevel.text = "LV " + _sociatyLevel;
		}
	}

	int _prestige;
	public int Prestige {
		get {
			return _prestige;
		}
		set {
			_prestige = value;
			Lb_Prestige.text = _prestige.ToString( );
		}
	}

	/// <summary>
	/// Chairman and ChairmainID have no label; they are only stored.
	/// </summary>
	public string Chairman { get; set; }

	public int ChairmainID { get; set; }
}
