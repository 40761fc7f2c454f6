/*
 * Plays a level-up sprite after entering the game. EnterGame saves the current level to
 * PlayerPrefs and sets a static flag, and the next Start compares the saved level with the current
 * one. The sprite stays up for 2 seconds and turns to 90 degrees on x over 1 second. OnComplete
 * then hides it and restores its rotation.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 升级动画
/// </summary>
public class LevelUpAni : MonoBehaviour
{
    public static LevelUpAni mIns = null;
    public bool isShow = false;
    public UISprite spriteLevelUp;
    private Quaternion levelUpRotation;
    //进入前，保存自己当前等级
    public static bool enterGame = false;

    public void EnterGame()
    {
        PlayerPrefs.SetInt("LV", BaseAttributes.UserLevel);
        enterGame = true;
    }

    void Awake()
    {
        mIns = this;
    }

    // Use this for initialization
    void Start()
    {
        if (enterGame)
        {
            ContactController.My.Reset();

            // The default is the current level, so with no saved value the two are equal and
            // nothing plays. For example, saved 5 and now 6 shows the animation.
            int currentLv = PlayerPrefs.GetInt("LV", BaseAttributes.UserLevel);
            int nowLv = BaseAttributes.UserLevel;

            if (nowLv > currentLv)         //动画
                Show();

            enterGame = false;
        }
    }

    public void Show()
    {
        GetPlayerInfos.mInstance.PlaySound("S_LevelUp");
        // The sound plays even when the animation is already running; only the sprite is guarded.
        if (isShow == true)
        {
            return;
        }
        isShow = true;
        spriteLevelUp.gameObject.SetActive(true);
        StartCoroutine(YieldHide(2));
    }

    IEnumerator YieldHide(float delay)
    {
        yield return new WaitForSeconds(delay);
        levelUpRotation = spriteLevelUp.transform.rotation;
        iTween.RotateTo(spriteLevelUp.gameObject, iTween.Hash("x", 90, "time", 1f, "easetype", iTween.EaseType.linear, "oncomplete", "OnComplete", "oncompletetarget",gameObject));
    }

    private void OnComplete()
    {
        spriteLevelUp.gameObject.SetActive(false);
        spriteLevelUp.transform.rotation = levelUpRotation;
        isShow = false;
    }
}
