/*
 * Keeps a row of SkillLittle icons for applied skills and floats it above a target. ShowSkill adds
 * an icon, marks it useful and turns conflicting icons off. The read-only totals combine only
 * useful icons into damage, delay, bullet count, reload and bullet ID values. Update keeps the row
 * centred over the target, and Clear destroys the icons and drops the target.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillLittleShowController : MonoBehaviour
{
	public static SkillLittleShowController mInstance;
	public SkillLittle skillLittle;
	
	public string[] name_L;
	public string[] name_G;
	
	public List<SkillLittle> skillLittles = new List<SkillLittle>();
	
	private UIGrid uigrid;
	
	public Transform target;
	
	public Camera uiCamera;
	
	public float total_damagePlus//伤害加成计算
	{
		get{
		 	float _skillPlus = 1;
			foreach(SkillLittle _sl in skillLittles)
			{
				if(_sl.isUsefull)
				_skillPlus *= System.Convert.ToSingle(_sl.skill.DamagePlus);
			}
			return _skillPlus;
		}
	}
	
	public int total_delay//延迟时间计算
	{
		get{
			int _time = 15;
			foreach(SkillLittle _sl in skillLittles)
			{
				if(_sl.isUsefull)
					_time += System.Convert.ToInt32(_sl.skill.Delay);
			}
			return _time;
		}
	}
	
	public int total_count//子弹数目计算
	{
		get{
			int _length = 1;
			foreach(SkillLittle _sl in skillLittles)
			{
				if(_sl.isUsefull)
				{
					if(_sl.skill.ID == 1)
						_length = 3;
					if(_sl.skill.ID == 20)
						_length = 5;
				}
			}
			return _length;
		}
	}
	
	public int total_multi//子弹换弹时间
	{
		get{
			int _multi = 1;
			foreach(SkillLittle _sl in skillLittles)
			{
				if(_sl.isUsefull)
				{
					if(_sl.skill.ID == 7)
						_multi += 1;
					else if(_sl.skill.ID == 8)
						_multi += 2;
				}
			}
			// One useful ID 7 and one ID 8 give 1 + 1 + 2 = 4.
			return _multi;
		}
	}
	
	public byte bullet_ID//子弹ID
	{
		get{
			byte _bulletID = 0;
			foreach(SkillLittle _sl in skillLittles)
			{
				if(_sl.isUsefull)
				{
					if(_sl.skill.SkillType != 4)
					{
						_bulletID = (byte)_sl.skill.ID;
						// The first useful skill whose type is not 4 decides; with none the result
						// is 0.
						break;
					}
				}
				
			}
			return _bulletID;
		}
	}
	
	
	// Use this for initialization
	void Start ()
	{
		mInstance = this;
		uigrid = gameObject.GetComponent<UIGrid>();
	}
	
	public void ShowSkill(int num)
	{
		SkillLittle sl = Instantiate(skillLittle) as SkillLittle;
		// number must be set before isUsefull, whose setter indexes the sprite arrays by number.
		sl.number = num;
		sl.isUsefull = true;
		sl.transform.parent = transform;
		sl.transform.localScale = new Vector3(30f,30f,1f);
		uigrid.Reposition();
		skillLittles.Add(sl);
		// The new icon is already in the list. A type 3 skill turns types 1 and 2 off, and a type
		// 2 skill turns type 1 off, so neither rule touches the new icon's own type.
		CheckLittleSkill(sl,skillLittles);
		if(target)
		{
			// Projects a point 1.2 units above the target into viewport space with the main
			// camera, then back to world space with the UI camera.
			Vector3 _v = Camera.mainCamera.WorldToViewportPoint(target.position+new Vector3(0,1.2f,0));
			transform.position = uiCamera.ViewportToWorldPoint(_v);
			_v = transform.localPosition;
			// Rounded to whole units so the row sits on integer positions.
			_v.x = Mathf.RoundToInt(_v.x);
			_v.y = Mathf.RoundToInt(_v.y);
			_v.z = 0;
			transform.localPosition = _v;
			// Shifts left by half the row width at 30 units per icon, so three icons move it 45 to
			// the left.
			transform.localPosition -= new Vector3(skillLittles.Count/2f*30f,0,0);
		}
	}
	
	public void HideAllSkill()
	{
		foreach(SkillLittle _sl in skillLittles)
		{
			_sl.Hide();
		}
	}
	
	public void CheckLittleSkill(SkillLittle csl,List<SkillLittle> sll)
	{
		foreach(SkillLittle _sl in sll)
		{
			if(csl.skill.SkillType == 3)
			{
				//hide and fly
				if(_sl.skill.SkillType == 1 || _sl.skill.SkillType == 2)
					_sl.isUsefull = false;
			}
			else if(csl.skill.SkillType == 2)
			{
				//fly and hide
				if(_sl.skill.SkillType == 1)
					_sl.isUsefull = false;
			}
		}
	}
	
	public void Clear()
	{
		foreach(SkillLittle _sl in skillLittles)
		{
			Destroy(_sl.gameObject);
		}
		skillLittles.Clear();
		// With no target, Update stops moving the row.
		target = null;
	}
	
	public void SetTarget(Transform t)
	{
		target = t;
	}
	

	
	// Update is called once per frame
	public void Update ()
	{
		// Same placement as in ShowSkill, repeated each frame while a target is set.
		if(target)
		{
			Vector3 _v = Camera.mainCamera.WorldToViewportPoint(target.position+new Vector3(0,1.2f,0));

			transform.position = uiCamera.ViewportToWorldPoint(_v);
			
			_v = transform.localPosition;
			_v.x = Mathf.RoundToInt(_v.x);
			_v.y = Mathf.RoundToInt(_v.y);
			_v.z = 0;
			transform.localPosition = _v;
			
			transform.localPosition -= new Vector3(skillLittles.Count/2f*30f,0,0);
		}
	}
}
