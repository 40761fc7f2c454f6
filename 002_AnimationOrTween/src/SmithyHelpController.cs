/*
 * Opens the smithy help panel. The panel starts at scale zero, and clicking btn_Help turns on the
 * CannotClick blocker, sets IsShow and grows the panel from (-30,165,0) to (0,20,0) over 0.2 s.
 * CannotClick reads IsShow to shrink the panel back to that starting point and clear the flag. The
 * help page shown follows SmithyController.currentFunction.
 */
using UnityEngine;

public class SmithyHelpController : MonoBehaviour 
{
    public GameObject btn_Help;

    public GameObject help_Smelt;
    public GameObject help_Intensify;
    public GameObject help_Compose;
    public GameObject help_Inlay;

	public static SmithyHelpController mInstance;

    //是否显示
    private bool _isShow = false;
    public bool IsShow
    {
        set
        {
            _isShow = value;
        }
        get
        {
            return _isShow;
        }
    }

    void Awake()
    {
		mInstance = this;
	}
    void Start()
    {
        gameObject.transform.localScale = new Vector3(0, 0, 0);
        //添加监听事件
        UIEventListener.Get(btn_Help).onClick += (GameObject obj) =>
        {
            CannotClick.mInstance.Show();
            IsShow = true;
            // Resetting the position on each click makes the tween start from the same point the
            // close animation returns to.
            gameObject.transform.localPosition = new Vector3(-30, 165, 0);
            iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.2f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
            iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0,20,0), "time", 0.2f, "easetype", iTween.EaseType.easeInBack, "islocal", true)); ;

            //初始化帮助说明
            switch(SmithyController.currentFunction)
            {            
                //铁匠属性
                case SmithyFunctionType.Intensify:
                    ChangeHelpContent(help_Intensify);
                    break;
                //铁匠组装
                case SmithyFunctionType.Compose:
                    ChangeHelpContent(help_Compose);
                    break;
                //铁匠镶嵌
                case SmithyFunctionType.Inlay:
                    ChangeHelpContent(help_Inlay);
                    break;
                //铁匠熔炼
                case SmithyFunctionType.Smelt:
                    ChangeHelpContent(help_Smelt);
                    break;
                // Any other function leaves whichever page was active last time.
                default:
                    break;
            }
        };
    }

    //帮助说明切换
    private void ChangeHelpContent(GameObject go)
    {
        // All four pages are switched off before the chosen one is switched on, since go is one of
        // them; this leaves exactly one page active.
        help_Intensify.SetActiveRecursively(false);
        help_Inlay.SetActiveRecursively(false);
        help_Smelt.SetActiveRecursively(false);
        help_Compose.SetActiveRecursively(false);
        go.SetActiveRecursively(true);
    }
    void Update()
    {
       
    }
}
