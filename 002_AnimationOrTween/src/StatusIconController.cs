/*
 * Shows or hides a set of status sprites and sociaty labels. Show turns on only the widgets whose
 * values are nonzero or non-empty and never turns any off, so calling Hide first clears widgets
 * left on by an earlier Show.
 */
using UnityEngine;

public class StatusIconController : MonoBehaviour {

    public UISprite spriteSkillMobility;
    public UISprite spriteSkillSmithy;
    public UISprite spriteSkillExp;
    public UISprite spriteSkillGold;

    public UISprite spriteSocityLevel;
    public UILabel labelSociatyName;
    public UILabel labelSociatyT;

    /// <summary>
    /// A zero value or an empty name leaves that widget in whatever state it already had.
    /// </summary>
    public void Show(float mobility,float smithy,float exp,float gold,int level,string sociatyName)
    {
        if(mobility != 0)
        {
            spriteSkillMobility.enabled = true;
        }

        if(smithy != 0)
        {
            spriteSkillSmithy.enabled = true;
        }

        if(exp != 0)
        {
            spriteSkillExp.enabled = true;
        }

        if(gold != 0)
        {
            spriteSkillGold.enabled = true;
        }

        if(level != 0)
        {
            spriteSocityLevel.enabled = true;

            // Pads the level to two digits, so level 7 gives the suffix "07" and level 12 gives
            // "12".
            if(level < 10)
            {
                spriteSocityLevel.spriteName = "I_S_B_0" + level;
            }
            else
            {
                spriteSocityLevel.spriteName = "I_S_B_" + level;
            }
        }

        // Both labels are shown together, and only when there is a name to display.
        if(!string.IsNullOrEmpty(sociatyName))
        {
            print(gameObject.name);
            labelSociatyName.text = sociatyName;
            labelSociatyName.enabled = true;
            labelSociatyT.enabled = true;
        }
    }

    /// <summary>
    /// Disables all seven widgets, giving Show a blank state to build on.
    /// </summary>
    public void Hide()
    {
        spriteSkillMobility.enabled = false;
        spriteSkillSmithy.enabled = false;
        spriteSkillExp.enabled = false;
        spriteSkillGold.enabled = false;
        spriteSocityLevel.enabled = false;
        labelSociatyName.enabled = false;
        labelSociatyT.enabled = false;
    }
}
