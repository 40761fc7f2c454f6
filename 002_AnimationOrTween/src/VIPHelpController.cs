/*
 * A GamePanel for the VIP help that plays the hall music and starts at scale zero. On btn_Help it
 * grows from (305,195,-100) to (0,20,-100) over 0.2 s with the CannotClick blocker on. CannotClick
 * shrinks it back to that start point while IsShow is set.
 */
using UnityEngine;

public class VIPHelpController : GamePanel 
{
    public UIPanel panel;
    public GameObject btn_Help;
    public GameObject help;
    public static VIPHelpController mInstance;
    void Awake()
    {
		mInstance = this;
	}
    void Start()
    {
        AudioController.PlayMusic("S_Hall01");
        gameObject.transform.localScale = new Vector3(0, 0, 0);
        //添加监听事件
        UIEventListener.Get(btn_Help).onClick += (GameObject obj) =>
        {

            Show(Vector3.zero);
        };
    }
    public override void Show(Vector3 vec3)
    {
        ShowPanel();
        CannotClick.mInstance.Show();
        IsShow = true;
        gameObject.transform.localPosition = new Vector3(305, 195, -100);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.2f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0, 20, -100), "time", 0.2f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
        help.SetActiveRecursively(true);
       
    }
    /// <summary>
    /// Hands the base class the UIPanel assigned to the panel field.
    /// </summary>
    public override UIPanel Panel
    {
        get { return panel; }
    }
}
