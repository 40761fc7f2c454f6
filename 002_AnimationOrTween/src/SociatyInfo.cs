/*
 * Display component for the player's own sociaty. Each setter stores its value and writes it
 * straight to the matching label, so assigning a property is how this UI updates. The member count
 * is checked against a cap derived from the level.
 */
using UnityEngine;

public class SociatyInfo : MonoBehaviour {
	
	public UILabel chairmanNickname;
	public UILabel sociatyName;
	public UILabel sociatyLevel;
	public UILabel prestige;
	public UILabel memberCount;
	public UIInput sociatyMessage;
	
	string _chairmanNickname;
	public string ChairmanNickname {
		get {
			return _chairmanNickname;
		}
		set {
			_chairmanNickname = value;
			chairmanNickname.text = _chairmanNickname;
		}
	}
	
	string _sociatyName;
	public string SociatyName {
		get {
			return _sociatyName;
		}
		set {
			_sociatyName = value;
			sociatyName.text = _sociatyName;
		}
	}
	
	int _sociatyLevel;
	public int SociatyLevel {
		get {
			return _sociatyLevel;
		}
		set {
			_sociatyLevel = value;
			sociatyLevel.text = _sociatyLevel.ToString();
		}
	}
	
	int _prestige;
	public int Prestige {
		get {
			return _prestige;
		}
		set {
			_prestige = value;
			prestige.text = _prestige.ToString();
		}
	}
	
	int _memberCount;
	public int MemberCount {
		get {
			return _memberCount;
		}
		set {
			// The cap is SociatyLevel * 5, so level 3 allows 15. Setting 16 shows a tip and throws
			// SociatyOutLimitedException, leaving the stored count and label unchanged.
			if (value <= MemberUpperLimit) {
				_memberCount = value;
				memberCount.text = _memberCount + "/" + MemberUpperLimit;
			} else {
				TextTip.mInstance.Show( "人数已达上限！" );
                throw new SociatyOutLimitedException("人数已达上限！");
			}
		}
	}

    /// <summary>
    /// The level is read when the check runs, so set SociatyLevel before MemberCount. At level 0,
    /// any count above 0 is rejected.
    /// </summary>
    public int MemberUpperLimit {
		get {
            return this.SociatyLevel * 5;
		}
	}

    /// <summary>
    /// No backing field: the getter returns whatever the input field holds, including user edits.
    /// </summary>
    public string SociatyMessage {
		get {
			return sociatyMessage.text;
		}
		set {
			sociatyMessage.text = value;
		}
	}
}
