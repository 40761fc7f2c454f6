/*
 * A quit-confirmation panel. OK exits according to the player's version: an activity call for
 * Version91, an SDK exit plus Application.Quit for UC, a plain Quit for D and Bx, and nothing for
 * iOS. Cancel hides the panel. Show and Hide slide it on or off over 0.3 seconds, toggle the
 * click-blocking collider and update IsShow.
 */
using UnityEngine;

public class UCQuitPanelController : GamePanel {
    public GameObject ok;
    public GameObject cancel;
    public static UCQuitPanelController mInstance;

    public UIPanel panel;
    public override UIPanel Panel
    {
        get { return panel; }
    }
    void Awake(){
        mInstance = this;
    }
	// Use this for initialization
	void Start () {
        UIEventListener.Get(ok).onClick +=delegate(GameObject obj){
            switch(Manager.Player.Version){
                case PlayerVersion.Version91:
                    using (AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        using (AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            // This branch passes false to quit_91 and doesn't call
                            // Application.Quit itself.
                            jo.Call("quit_91",false);
                        }
                    }
                    break;
                case PlayerVersion.VersionIOS:
                
                    break;
                case PlayerVersion.VersionUC:
                    UCGameSdk.exitSDK();
                    Application.Quit();
                    break;
                case PlayerVersion.VersionD:
                case PlayerVersion.VersionBx:
                    Application.Quit();
                    break;
            }

        };
        UIEventListener.Get(cancel).onClick +=delegate(GameObject obj){
            Hide();
        };
	}

    public void Hide()
    {
        // Hide passes 0.3 seconds to the collider, the same length as the slide-out tween, while
        // Show turns the collider on at once.
        iTween.MoveTo(gameObject, iTween.Hash("y",-1000, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
        CannotClickCollider.mInstance.Hide(0.3f);
        IsShow = false;
    }

    public void Show()
    {
        iTween.MoveTo(gameObject, iTween.Hash("y",0, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
        CannotClickCollider.mInstance.Show();
        IsShow = true;
    }
}
