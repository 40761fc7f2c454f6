/*
 * Fades the levelUp sprite from opaque to invisible over 1.5 seconds, with iTween feeding each
 * tweened value into its alpha.
 */
using UnityEngine;
using System.Collections;

public class LevelUpFadeOut : MonoBehaviour {

    public UISlicedSprite levelUp;

    public void FadeOut()
    {
        Hashtable hashPar = iTween.Hash("from", 1f, "to", 0f, "easetype", iTween.EaseType.easeInCubic
											, "time", 1.5f, "onupdate", "OnFadeOut");
        iTween.ValueTo(gameObject, hashPar);
    }
    /// <summary>
    /// iTween finds this by the name given in the onupdate string, so renaming it breaks the fade.
    /// </summary>
    void OnFadeOut(float newFade)
    {
        levelUp.alpha = newFade;
    }
  
}
