/*
 * Backs one skill button. skill_num looks up the skill record and, for buttons where isDander is
 * false, derives the normal and grey sprite names. canBeClick swaps between those sprites and
 * toggles the scale and offset effects, and canUsedTime hides the button at 0. Start waits for the
 * player, subscribes to its mobility changes and assigns the skill. After that, OnMobilityChange
 * enables or disables the button from the current mobility.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillShow : MonoBehaviour
{
	private int _skill_num;
	public int skill_num
	{
		set{
			this._skill_num = value;
			System.Collections.Generic.IEnumerable<DB.Model.Skill> _sl = System.Linq.Enumerable.Where(GetInfosFromWebServer.skill,p => p.ID == value);
			foreach(DB.Model.Skill _s in _sl)
			{
				skill = _s;
				break;
			}
			if(!isDander)
			{
				// Captures the sprite name present when the number is set, so a sprite "X" yields
				// the grey name "X_G".
				name_L = sprite.spriteName;
				name_G = name_L + "_G";
			}
		}
		get{
			return this._skill_num;
		}
	}
	public bool isDander = false;
	public int myNum;
	public DB.Model.Skill skill = new DB.Model.Skill();
	public bool setSelf = true;
	
	public string name_G;
	public string name_L;
	
	UIButtonScale scale;
	UIButtonOffset offset;
	
	private bool		_canBeClick;
	public bool			canBeClick{
		get{return this._canBeClick;}
		set{
			this._canBeClick = value;
			// With isDander set, only the flag is stored; the sprite and effects are left alone.
			if(!isDander)
			{
				if(value)
				{
					if(name_L == string.Empty)
						name_L = "GUI_Icon_SkillEmpty";
					sprite.spriteName = name_L;
				}
				else
				{
					if(name_G == string.Empty)
						name_G = "GUI_Icon_SkillEmpty";
					sprite.spriteName = name_G;
				}
				scale.enabled = value;
				offset.enabled = value;
			}
		}
	}
	
	public UISprite sprite;
	
	private int			_canUsedTime = 0;
	public int			canUsedTime{
		get{return this._canUsedTime;}
		set{
			this._canUsedTime = value;
			// Nothing in this setter switches the sprite back on for a later non-zero value.
			if(_canUsedTime == 0)
			{
				sprite.enabled = false;
				scale.enabled = false;
				offset.enabled = false;
			}
		}
	}
	
	public int			setUseTime = -1;
	private PlayerController playerController;
	// Use this for initialization
	IEnumerator Start()
	{
		scale = gameObject.GetComponent<UIButtonScale>();
		offset = gameObject.GetComponent<UIButtonOffset>();
		
		// After scale and offset are fetched, which a setUseTime of 0 switches off.
		canUsedTime = setUseTime;
		
		while(EnterGameScene.playerGo == null)
		{
			// Yields one frame at a time until the player object exists.
			yield return 1;
		}
		
		EnterGameScene.playerGo.GetComponent<PlayerController>().onMobilityChange += this.OnMobilityChange;
		playerController = EnterGameScene.playerGo.GetComponent<PlayerController>();
		
		if(setSelf)
		{
			if(isDander)
			{
				// Weapon types "1" to "4" give skills 18, 20, 21 and 22; any other value leaves
				// the skill unset.
				if(PlayerInfo._weaponType == "1")
					skill_num = myNum = 18;//18-1
				else if(PlayerInfo._weaponType == "2")
					skill_num = myNum = 20;//20-2
				else if(PlayerInfo._weaponType == "3")
					skill_num = myNum = 21;//21-3
				else if(PlayerInfo._weaponType == "4")
					skill_num = myNum = 22;//22-4
			}
			else
				skill_num = myNum;
		}
		
		if(!isDander)
			canBeClick = true;
	}
	
	public void OnMobilityChange(float mob)
	{
		// Below the skill's cost the button is disabled, for example mobility 20 against a cost of
		// 30. Between the cost and the maximum, the state is left as it is.
		if(skill.InGameMobilityCost != null && mob < skill.InGameMobilityCost)
		{
			canBeClick = false;
		}
		
		// The button is enabled again only at full mobility.
		if(mob == playerController.playerBattleAbility.MaxInGameMobility)
		{
			//如果是飞，需要判断是否处于cd状态
			if(skill_num == 19 || skill_num == 13)
			{
				// Skills 13 and 19 also need flyRequreTime to have run down to 0 or below.
				if(playerController.flyRequreTime <= 0)
					canBeClick = true;
				else
					canBeClick = false;
			}
			else
				canBeClick = true;
		}
	}
}
