/*
 * Manages a click-blocking GameObject that other panels turn on while they are shown. Clicking it
 * closes whichever smithy help, VIP help, guild or registration panel is open, then switches
 * itself off. Other classes reach it through the static mInstance set in Awake. Show and
 * Show(alpha) turn it on, and Hide(delay) turns it off later through a coroutine so the closing
 * tweens can play first.
 */
using UnityEngine;
using System.Collections;

public class CannotClick : MonoBehaviour 
{

    public static CannotClick mInstance;
	public GameObject collider;

    //背景
    public UISprite background;
    public GameObject helpPanel;

	// Use this for initialization
	void Awake () 
    {
        mInstance = this;
	}
    void Start()
    {
        //添加监听事件
        UIEventListener.Get(collider).onClick += (GameObject obj) =>
        {
            //铁匠帮助说明
           if (SmithyHelpController.mInstance != null)
           {
               if (SmithyHelpController.mInstance.IsShow == true)
               {
                   // The target matches the localPosition SmithyHelpController sets before it
                   // grows the panel, so the help shrinks back toward the point it opened from.
                   MoveHelpPanel(new Vector3(-30, 165, 0));
                   Hide(0.3f);
                   SmithyHelpController.mInstance.IsShow = false;
               }
           }
            //显示贵族帮助
           if (VIPHelpController.mInstance != null)
           {
               if (VIPHelpController.mInstance.IsShow == true)
               {
                   // Likewise the start point VIPHelpController.Show uses, including its z of
                   // -100.
                   MoveHelpPanel(new Vector3(305, 195, -100));
                   Hide(0.3f);
                   VIPHelpController.mInstance.IsShow = false;
               }
            }
           //工会
           if (SociatyScene.mIns != null)
           {
               if (SociatyScene.mIns.skillList.IsShow == true)
               {
                   SociatyScene.mIns.skillList.Hide();
                   Hide(0.3f);
               }
               if (SociatyScene.mIns.sociatyCreate.IsShow == true)
               {
                   SociatyScene.mIns.sociatyCreate.Hide(Vector3.zero);
                   Hide(0.3f);
               }
               if (SociatyScene.mIns.sociatyDetail.IsShow == true)
               {
                   SociatyScene.mIns.sociatyDetail.Hide(new Vector3(0, 1000, 0));
                   Hide(0.3f);
               }
               if (SociatyScene.mIns.totalMemberList.IsShow == true)
               {
                   SociatyScene.mIns.totalMemberList.Hide(new Vector3(0, 1000, 0));
                   Hide(0.3f);
               }
               if (SociatyScene.mIns.help.IsShow == true)
               {
                   SociatyScene.mIns.help.Hide(new Vector3(0, 1000, 0));
                   Hide(0.3f);
               }
           }
           //登陆界面
           if (LoginContriller.mInstance!=null)
           {
               // Unlike the other branches there is no IsShow check here: while the login
               // controller exists, every click hides RegPanel.
               RegPanel.mIns.Hide(new Vector3(0, 1000, 0));
               Hide(0.3f);
           }
        };
        // The listener is attached first, and the blocker then stays inactive until some panel
        // calls Show.
        collider.SetActive(false);
    }

    //隐藏帮助
    private void MoveHelpPanel(Vector3 vec)
    {
        iTween.ScaleTo(helpPanel, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.2f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
        iTween.MoveTo(helpPanel, iTween.Hash("position", vec, "time", 0.2f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
    }

    //显示
    public void Show()
    {
        collider.SetActive(true);
    }

    public void Show(float alpha)
    {
        collider.SetActive(true);
        if (background != null)
        {
            background.alpha = alpha;
        }
    }
    //隐藏
    public void Hide()
    {
        collider.SetActive(false);
    }

    //延时隐藏
    public void Hide(float delay)
    {
        StartCoroutine(DelayHide(delay));
    }

    IEnumerator DelayHide(float delay)
    {
        // The 0.3 s delay passed from the click handler outlasts the 0.2 s closing tweens.
        yield return new WaitForSeconds(delay);
        collider.SetActive(false);
    }
}
