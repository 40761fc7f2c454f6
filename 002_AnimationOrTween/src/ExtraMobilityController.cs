/*
 * Listens to GameTimer's static mobility events. The label is shown on begin and hidden on end or
 * when the remainder is zero. On each change it reads a plus sign, BaseAttributes.ExtraMobility, a
 * localized word and the remaining TimeSpan.
 */
using UnityEngine;

public class ExtraMobilityController : MonoBehaviour {

    public UILabel lb_ExtraMobilityRemain;

	// Use this for initialization
	void Start () 
    {
        GameTimer.onMobilityTimeChange += (obj, args) =>
            {
                // Unity's null check skips work once this component is destroyed, since the static
                // events still hold these lambdas.
                if (this != null)
                {
                    if (GameTimer.mInstance.ExtraMobilityTimeRemain != System.TimeSpan.Zero)
                    {
                        lb_ExtraMobilityRemain.text = "+" + BaseAttributes.ExtraMobility + MLocalization.instance.LocalizeByValue("体力") + "：" + GameTimer.mInstance.ExtraMobilityTimeRemain.ToString();
                    }
            else
            {
                lb_ExtraMobilityRemain.gameObject.SetActiveRecursively(false);
            }
                }
            };

        GameTimer.onMobilityTimeEnd += (obj, args) =>
            {
                if (this != null)
                {
                    lb_ExtraMobilityRemain.gameObject.SetActiveRecursively(false);
                }
            };

        GameTimer.onMobilityTimeBegin += (obj, args) =>
            {
                if (this != null)
                {
                    lb_ExtraMobilityRemain.gameObject.SetActiveRecursively(true);
                }
            };
	}
}
