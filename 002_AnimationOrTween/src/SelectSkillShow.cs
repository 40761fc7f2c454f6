/*
 * Shows and stores three selected skill slots. Each property setter updates a static backing
 * field, the slot's icon and its button collider, and saves the value to PlayerPrefs under
 * "property0" to "property2". It then renames the button and sets its SkillShow skill number from
 * the icon name through GetSkillID. Start loads the three slots from PlayerInfo.
 */
using UnityEngine;

public class SelectSkillShow : MonoBehaviour
{

	public UISprite sprite_property0;
	public UISprite sprite_property1;
	public UISprite sprite_property2;
	public GameObject button_0;	
	public GameObject button_1;
	public GameObject button_2;
	/// <summary>
	/// Static, so every instance of this component shares the same three slot values.
	/// </summary>
	public static string _property0;
	public static string _property1;
	public static string _property2;
	
	public string property0
	{
		get{return _property0;}
		set{
			_property0 = value;
			// An empty slot gets a placeholder icon and its button collider is disabled. A later
			// non-empty value enables the collider again.
			if(value == string.Empty)
			{
				button_0.collider.enabled = false;
				sprite_property0.spriteName = "GUI_Icon_SkillEmpty";
				PlayerPrefs.SetString("property0",value);
			}
			else 
			{
				button_0.collider.enabled = true;
				sprite_property0.spriteName = value;
				PlayerPrefs.SetString("property0",value);
			}
			SetButtonName(0,value);
			sprite_property0.MakePixelPerfect();
		}
	}
	
	public string property1
	{
		get{return _property1;}
		set{
			_property1 = value;
			// Only the empty string counts as empty; null goes to the else branch and becomes the
			// sprite name.
			if(value == string.Empty)
			{
				button_1.collider.enabled = false;
				sprite_property1.spriteName = "GUI_Icon_SkillEmpty";
				PlayerPrefs.SetString("property1",value);
			}
			else
			{	
				button_1.collider.enabled = true;
				sprite_property1.spriteName = value;
				PlayerPrefs.SetString("property1",value);
			}
			SetButtonName(1,value);
			sprite_property1.MakePixelPerfect();
		}
	}
	
	public string property2
	{
		get{return _property2;}
		set{
			_property2 = value;
			if(value == string.Empty)
			{
				button_2.collider.enabled = false;
				sprite_property2.spriteName = "GUI_Icon_SkillEmpty";
				PlayerPrefs.SetString("property2",value);
			}
			else
			{
				button_2.collider.enabled = true;
				// Unlike the other two slots, this one also switches its sprite back on.
				sprite_property2.enabled = true;
				sprite_property2.spriteName = value;
				PlayerPrefs.SetString("property2",value);
			}
			SetButtonName(2,value);
			sprite_property2.MakePixelPerfect();
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		property0 = PlayerInfo.property_0;
		property1 = PlayerInfo.property_1;
		property2 = PlayerInfo.property_2;
	}
	
	/// <summary>
	/// Called by each setter after the sprite is set. The button name always gets the ID, so an
	/// empty slot yields "Button_Skill_-1", and in that case its SkillShow keeps its old skill
	/// number.
	/// </summary>
	void SetButtonName(int num,string name)
	{
		int id = GetSkillID(name);
		if(num == 0)
		{
			button_0.name = "Button_Skill_"+id;
			if(id != -1)
			{
				SkillShow ss = button_0.GetComponent<SkillShow>();
				ss.skill_num = id;
			}
		}
		else if(num == 1)
		{
			button_1.name = "Button_Skill_"+id;
			if(id != -1)
			{
				SkillShow ss = button_1.GetComponent<SkillShow>();
				ss.skill_num = id;
			}
		}
		else if(num == 2)
		{
			button_2.name = "Button_Skill_"+id;
			if(id != -1)
			{
				SkillShow ss = button_2.GetComponent<SkillShow>();
				ss.skill_num = id;
			}
		}
	}

    /// <summary>
    /// Maps a skill icon sprite name to a skill ID from 9 to 17; any other name, including the
    /// empty string, returns -1. For example, "GUI_Icon_Skill_Aim" gives 14.
    /// </summary>
    public static int GetSkillID(string name)
	{
		int id = -1;
		switch(name)
		{
			case "GUI_Icon_Skill_Health":
				id = 9;
				break;
			case "GUI_Icon_Skill_HealthAll":
				id = 10;
				break;
			case "GUI_Icon_Skill_Hide":
				id = 11;
				break;
			case "GUI_Icon_Skill_WR":
				id = 12;
				break;
			case "GUI_Icon_Skill_Fly":
				id = 13;
				break;
			case "GUI_Icon_Skill_Aim":
				id = 14;
				break;
			case "GUI_Icon_Skill_Power":
				id = 15;
				break;
			case "GUI_Icon_Skill_Forst":
				id = 16;
				break;
			case "GUI_Icon_Skill_Blind":
				id = 17;
				break;
		}
		return id;
	}
}
