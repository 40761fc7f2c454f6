/*
 * Tells single from double clicks on a skill icon. The first click starts a coroutine that waits
 * until 0.25 s pass with no further click. It then toggles the skill through propertySet for two
 * or more clicks, or shows the skill's description in a tip for one.
 */
using System.Collections;
using UnityEngine;

public class ClickJudege : MonoBehaviour
{
	private float lastHitTime;
	private int clickTime;
    private string description;

	public UISprite skill_Sprite;
	public PropertySet propertySet;
	public bool isChoosed;
	public int num;
	public int skill_ID;

	void OnClick()
	{
		lastHitTime = Time.time;
		clickTime++;
		if (clickTime == 1)
		{
            StartCoroutine (CheckClickType ());
		}
	}

    IEnumerator CheckClickType()
	{
		// Each extra click moves lastHitTime forward, so the window keeps stretching; three quick
		// clicks still count as one double click.
		while (Time.time < lastHitTime + 0.25f) 
		{
            yield return 1;
		}
		if (clickTime > 1)
		{
			OnDoubleClicks();
		}
		else
		{
            OnOneClick();
		}
		// Resetting here lets the next click start a fresh coroutine, since only clickTime == 1
		// launches one.
		clickTime = 0; 
        yield return 0;
	}

	void OnOneClick()
	{
		if (skill_ID == 0) 
		{
			// A skill_ID of 0 means not yet known, so it is looked up once from the sprite name
			// and kept.
			skill_ID = SelectSkillShow.GetSkillID (skill_Sprite.spriteName);
		}

        foreach (var page in GetInfosFromWebServer.skill)
        {
            if (skill_ID == page.ID)
            {
                description = page.Description;
                break;
            }
        }

        // When no skill row matches, description keeps its previous value, which is null before
        // any match.
        Tips.Show(description);
	}
    
	void OnDoubleClicks()
	{ 
		if (!isChoosed) 
		{
			propertySet.SetProperty(skill_Sprite.spriteName);
		}
		else
		{
			propertySet.ClearProperty(num);
		}
	}
}
