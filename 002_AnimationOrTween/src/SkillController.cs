/*
 * Turns clicks on the listed SkillShow buttons into player skill use. Each accepted click spends
 * one use and forwards the skill to the player's PlayerController. It then records the click in
 * skill_Select, which grows until DeletedSkills, and disables buttons whose skill type conflicts.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillController : MonoBehaviour {

	private PlayerController pc;
	public static SkillController mInstance;
	public List<SkillShow> skills = new List<SkillShow>();

	//最终列表中的技能
	public List<SkillShow> skill_Select = new List<SkillShow>();
	
	// Use this for initialization
	void Start () {
		
		mInstance = this;
		
		for(int i=0;i<skills.Count;i++)
		{	
			UIEventListener.Get(skills[i].gameObject).onClick += this.SkillButtonClick;
		}	
		
	}
	public static int currentSkill = -1;
	void SkillButtonClick(GameObject go)
	{
		SkillShow _s = go.GetComponent<SkillShow>();
		// Fetched lazily on the first click through EnterGameScene.playerGo.
		if(pc == null)
			pc = EnterGameScene.playerGo.GetComponent<PlayerController>();
		// A negative count never reaches 0 when decremented, so -1 allows unlimited clicks. A
		// count of 2 allows two clicks, after which SkillShow hides the button.
		if(_s.canBeClick && _s.canUsedTime != 0)
		{
			_s.canUsedTime--;
			pc.SkillClick(_s.skill);
			SelectedSkills(_s);
			CheckSelectedSkills(_s);
			// myNum 1 makes the button single-use: it is disabled right after use.
			if(_s.myNum == 1)
				_s.canBeClick = false;
		}
		// Runs for every click, accepted or not.
		Manager.TaskManager.Trigger(0,_s.skill.ID.ToString(),sceneTaskCondition.taskCondition.skillID);//场景技能
	}
	
	public void SetAllSkillEnabel()
	{
		for(int i=0;i<skills.Count;i++)
			skills[i].canBeClick = false;

	}
	
	public void SelectedSkills(SkillShow sk)
	{
		skill_Select.Add(sk);
	}
	
	public void CheckSelectedSkills(SkillShow sk)
	{
		for(int i = 0;i < skills.Count;i++)
		{
			// Type 3 disables types 1 and 2; type 2 disables types 1 and 2, including the button
			// just used.
			if(sk.skill.SkillType == 3)
			{
				//hide and fly
				if(skills[i].skill.SkillType == 1 || skills[i].skill.SkillType == 2)
					skills[i].canBeClick = false;
			}
			else if(sk.skill.SkillType == 2)
			{
				//fly and hide
				if(skills[i].skill.SkillType == 1)
					skills[i].canBeClick = false;
				else if(skills[i].skill.SkillType == 2)
					skills[i].canBeClick = false;
			}
		}
	}
	
	public void DeletedSkills()
	{
		skill_Select.Clear();
	}
	
}
