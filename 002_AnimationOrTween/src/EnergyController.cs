/*
 * Drives the energy panel. Start shows GameTimer's current energy, binds a click that shows a
 * localized tip, asks GameTimer to CheckNext, then calls OnTimeChange every second. Each tick
 * advances GameTimer and shows timeLeft while energy is below maxEnergy, otherwise clearing the
 * countdown. Hide moves the panel 2000 units up and disables its backdrop.
 */
using UnityEngine;

public class EnergyController : MonoBehaviour {
    public static EnergyController mInstance;
    public UILabel label_Num;
    public UISlider slider;
    public UILabel label_TimeRemain;
    public UISprite spriteBack;

    private void Awake()
    {
        mInstance = this;
    }

	void Start () {
        print("EnergyController--Start");
        RenwEnergy(GameTimer.mInstance.currentEnergy);
        UIEventListener.Get(gameObject).onClick += EnergyClick; 
        GameTimer.mInstance.CheckNext();
        InvokeRepeating("OnTimeChange", 0, 1);
	}
    public void RenwEnergy(int num)
    {
        label_Num.text = num.ToString() + "/100";
        // The slider is clamped while the label is not: 45 gives 0.45 and "45/100", but 150 gives
        // a full slider and "150/100".
        slider.sliderValue = num > 100 ? 1 : num / 100f;
    }

    void EnergyClick(GameObject go)
    {
        Tips.Show(MLocalization.instance.LocalizeByValue("活力只有在挑战副本成功的情况下,才扣除,失败后返还的哦.活力每[00ffff]5[-]分钟恢复[00ffff]1[-]点"));
    }

    #region 显示/隐藏
    public void Show()
    {
        spriteBack.enabled = true;
        transform.localPosition = new Vector3(0, 0, 0);
    }
    public void Hide()
    {
        spriteBack.enabled = false;
        transform.localPosition = new Vector3(0, 2000, 0);
    }
    #endregion

    public void OnTimeChange()
    {
        // The static instance is set in Awake, so GameTimer is advanced whenever this runs on a
        // live controller.
        if (mInstance)
        {
            GameTimer.mInstance.OnTimeChange();
        }
        if (GameTimer.mInstance.currentEnergy < GameTimer.mInstance.maxEnergy)
        {
            label_TimeRemain.text = GameTimer.timeLeft.ToString();
        }
        else
        {
            DisableTime();
        }
    }

    public void DisableTime()
    {
        label_TimeRemain.text = string.Empty;
    }
}
