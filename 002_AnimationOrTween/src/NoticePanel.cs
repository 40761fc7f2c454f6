/*
 * Shows a notice popup on first login outside the tutorial. The text is fetched from the web
 * server once and cached in a static field that all instances share. The panel then scales in, and
 * a click scales it back out.
 */
using UnityEngine;
using System.Collections;
using System;

public class NoticePanel : MonoBehaviour{

    public UILabel Label;

    private static string NoticeTxt;

    public UIPanel panel;

    public static NoticePanel mySelf = null;

    void Start()
    {
        mySelf = this;
        // Starts at 0.1 scale so the scale-up in MyShow animates from nearly nothing.
        gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 1);
		if (Manager.Player.IsOneLogin&&!PlayerInfo.isTutorials) {
			// Cleared before showing, so later Starts in the same session skip the notice.
			Manager.Player.IsOneLogin = false;
			Show ();
		}
    }

    void MyShow()
    {
        if (mySelf != null)
        {
			gameObject.transform.localPosition = Vector3.zero;
            iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1,1,1), "time", 0.2f, "easetype", iTween.EaseType.easeInBack, "islocal", true));

            UIEventListener.Get(gameObject).onClick = (GameObject go) =>
            {
                iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.2f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
            };
        }
    }

    public void Show()
    {
        if (NoticeTxt != null)
        {
            Label.text = NoticeTxt;
            MyShow();
        }
        else
        {
            Hashtable hash = new Hashtable();
            // On a cache miss, the label and popup wait for this callback, so nothing appears if
            // the request never answers.
            Manager.WebServer.LoadDBCode("Object", "Notice", hash, new Action<string>((string val) =>
            {
                NoticeTxt = val;
                Label.text = NoticeTxt;
                MyShow();
            }));
        }
    }

    void Update()
    {
        
    }
}
