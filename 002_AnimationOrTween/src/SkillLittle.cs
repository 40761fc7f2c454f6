/*
 * Small status icon for one applied skill. Its sprite comes from SkillLittleShowController's
 * name_L array when useful and from name_G when not, indexed by number minus one.
 */
using UnityEngine;
using System.Collections;

public class SkillLittle : MonoBehaviour
{
	private int _number;
	public UISprite uiSprite;
	private bool _isUsefull;
	public DB.Model.Skill skill = new DB.Model.Skill();
	
	public int number
	{
		set{
			this._number = value;
			// Takes the first skill with a matching ID; if none matches, skill keeps its previous
			// value.
			System.Collections.Generic.IEnumerable<DB.Model.Skill> _sl = System.Linq.Enumerable.Where(GetInfosFromWebServer.skill,p => p.ID == value);
			foreach(DB.Model.Skill _s in _sl)
			{
				skill = _s;
				break;
			}
			// Number 1 uses index 0, so number must be from 1 to the array length.
			uiSprite.spriteName = SkillLittleShowController.mInstance.name_L[value-1];
		}
		get{
			return this._number;
		}
	}

	public bool isUsefull
	{
		set{
			this._isUsefull = value;
			if(value)
				uiSprite.spriteName = SkillLittleShowController.mInstance.name_L[number-1];
			else
				uiSprite.spriteName = SkillLittleShowController.mInstance.name_G[number-1];
		}
		get{
			return this._isUsefull;
		}
	}
	
	public void Hide()
	{
		uiSprite.enabled = false;
	}
}
