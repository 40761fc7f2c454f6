/*
 * Keeps a double-experience countdown label in step with GameTimer's static events. The label is
 * shown on begin, hidden on end, and rewritten on each change from the remaining TimeSpan.
 */
using UnityEngine;

public class DoubleExpController : MonoBehaviour {

    public UILabel lb_TimeRemain;

	// Use this for initialization
	void Start () 
    {
        GameTimer.onExpTimeChange += (obj, args) =>
            {
                // The static event keeps this lambda alive after the component is destroyed, and
                // Unity's overloaded null check skips a destroyed component.
                if (this != null)
                {
                    if (GameTimer.mInstance.DoubleExpTimeRemain != System.TimeSpan.Zero)
                    {
                        // A day or more shows only whole days, so 2 days 5 hours shows 2 plus the
                        // day word. Under a day shows TimeSpan text such as 05:30:00.
                        if (GameTimer.mInstance.DoubleExpTimeRemain.Days > 0)
                        {
                            lb_TimeRemain.text = MLocalization.instance.LocalizeByValue("双倍经验：") + GameTimer.mInstance.DoubleExpTimeRemain.Days.ToString() +MLocalization.instance.LocalizeByValue("天");
                        }
                        else
                        {
                            lb_TimeRemain.text = MLocalization.instance.LocalizeByValue("双倍经验：")+ GameTimer.mInstance.DoubleExpTimeRemain.ToString();
                        }
                    }
                    else
                    {
						lb_TimeRemain.gameObject.SetActive(false);
                    }
                }
            };

        GameTimer.onExpTimeEnd += (obj, args) =>
            {
                if (this != null)
                {
                    lb_TimeRemain.gameObject.SetActive(false);
                }
            };

        GameTimer.onExpTimeBegin += (obj, args) =>
            {
                if (this != null)
                {
                    lb_TimeRemain.gameObject.SetActive(true);
                }
            };
	}
}
