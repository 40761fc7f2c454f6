/*
 * Holds a fixed table of skill combinations for a robot and picks one at random per call. Start
 * fills robotSkillList. GetSkillList filters it against a PlayerBattleAbility's maximum mobility,
 * remaining skill uses and health ratio. It then chooses one eligible entry uniformly, charges
 * that entry's use cost to the ability, and returns the entry's skill IDs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One combination: skill IDs used together, a cost taken from SkillUseTime, and the minimum
/// MaxInGameMobility required. useTime defaults to 0, so entries that never set it cost nothing and
/// pass the use check whenever SkillUseTime is 0 or more.
/// </summary>
public class RobotSkill
{
	public List<int> skill_list = new List<int>();
	public int useTime;
	public int MaxInGameMobility = 100;
}

public class RobotSkillController : MonoBehaviour
{
	public List<RobotSkill> robotSkillList = new List<RobotSkill>();
	private List<RobotSkill> canUseSkillList = new List<RobotSkill>();
	void Start ()
	{
		RobotSkill _rs0 = new RobotSkill();
		_rs0.skill_list.Add(14);
		_rs0.skill_list.Add(6);
		_rs0.useTime = 1;
		robotSkillList.Add(_rs0);
		
		RobotSkill _rs1 = new RobotSkill();
		_rs1.skill_list.Add(14);
		_rs1.skill_list.Add(9);
		_rs1.useTime = 2;
		robotSkillList.Add(_rs1);
		
		RobotSkill _rs2 = new RobotSkill();
		_rs2.skill_list.Add(6);
		_rs2.skill_list.Add(8);
		robotSkillList.Add(_rs2);
		
		RobotSkill _rs3 = new RobotSkill();
		_rs3.skill_list.Add(14);
		_rs3.useTime = 1;
		robotSkillList.Add(_rs3);
		
		RobotSkill _rs4 = new RobotSkill();
		_rs4.skill_list.Add(14);
		_rs4.skill_list.Add(8);
		_rs4.useTime = 1;
		robotSkillList.Add(_rs4);
		
		RobotSkill _rs7 = new RobotSkill();
		_rs7.skill_list.Add(9);
		_rs7.skill_list.Add(6);
		_rs7.useTime = 1;
		robotSkillList.Add(_rs7);
		
		
		
		RobotSkill _rs10 = new RobotSkill();
		_rs10.skill_list.Add(6);
		_rs10.skill_list.Add(6);
		robotSkillList.Add(_rs10);
		
		RobotSkill _rs14 = new RobotSkill();
		_rs14.skill_list.Add(9);
		_rs14.skill_list.Add(12);
		_rs14.useTime = 2;
		robotSkillList.Add(_rs14);
		
		RobotSkill _rs15 = new RobotSkill();
		_rs15.skill_list.Add(9);
		_rs15.skill_list.Add(9);
		_rs15.useTime = 2;
		robotSkillList.Add(_rs15);
		
		RobotSkill _rs17 = new RobotSkill();
		_rs17.skill_list.Add(8);
		_rs17.skill_list.Add(8);
		robotSkillList.Add(_rs17);
		
		RobotSkill _rs19 = new RobotSkill();
		_rs19.skill_list.Add(1);
		_rs19.skill_list.Add(8);
		robotSkillList.Add(_rs19);
		
		RobotSkill _rs20 = new RobotSkill();
		_rs20.skill_list.Add(15);
		_rs20.skill_list.Add(15);
		_rs20.skill_list.Add(-1);
		_rs20.useTime = 2;
		robotSkillList.Add(_rs20);
		
		
		RobotSkill _rs21 = new RobotSkill();
		_rs21.skill_list.Add(6);
		_rs21.skill_list.Add(6);
		_rs21.skill_list.Add(5);
		// 120 instead of the default 100, so this entry and the three after it need a higher
		// mobility maximum.
		_rs21.MaxInGameMobility = 120;
		robotSkillList.Add(_rs21);
		
		RobotSkill _rs22 = new RobotSkill();
		_rs22.skill_list.Add(8);
		_rs22.skill_list.Add(8);
		_rs22.skill_list.Add(9);
		_rs22.MaxInGameMobility = 120;
		robotSkillList.Add(_rs22);
		
		RobotSkill _rs23 = new RobotSkill();
		_rs23.skill_list.Add(7);
		_rs23.skill_list.Add(5);
		_rs23.skill_list.Add(4);
		_rs23.MaxInGameMobility = 120;
		robotSkillList.Add(_rs23);
		
		RobotSkill _rs24 = new RobotSkill();
		_rs24.skill_list.Add(9);
		_rs24.skill_list.Add(9);
		_rs24.MaxInGameMobility = 120;
		robotSkillList.Add(_rs24);
	}
	
	public List<int> GetSkillList(PlayerBattleAbility _pba)
	{
		// Cleared on each call, so the list reflects only the ability values passed this time.
		canUseSkillList.Clear();
		// Float division; for example 45 of 100 hit points gives 0.45.
		float _bloodProgress = _pba.HitPoint/(float)_pba.MaxHitPoint;
		foreach(RobotSkill _rsl in robotSkillList)
		{
			if(_pba.MaxInGameMobility >= _rsl.MaxInGameMobility && _pba.SkillUseTime >= _rsl.useTime)
			{
				// A combination containing skill 9 is offered only below 60% health: at 0.45 it
				// qualifies, at 0.6 or above it is skipped.
				if(_rsl.skill_list.Contains(9))
				{
					if(_bloodProgress < 0.6f)
						canUseSkillList.Add(_rsl);
				}
				else
				{
					canUseSkillList.Add(_rsl);
				}
			}
		}
		// Unity's integer Random.Range excludes the upper bound, so the index runs from 0 to
		// Count-1. At least one entry must have passed the filter.
		int _index = Random.Range(0,canUseSkillList.Count);
		RobotSkill _rs = canUseSkillList[_index];
		// With SkillUseTime 2, picking a useTime-2 entry leaves 0, so only zero-cost entries stay
		// eligible on later calls.
		_pba.SkillUseTime -= _rs.useTime;
		return _rs.skill_list;
	}
	
}
