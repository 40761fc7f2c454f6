/*
 * Drives a settings panel with sound on/off and shake on/off checkbox pairs stored in PlayerPrefs
 * as "True" or "False". Show slides the panel in, writes defaults for missing keys and sets each
 * pair from the stored value. The checkbox handlers track the choice in isSoundOn and isShake. OK
 * saves those fields, hides the panel and has GetPlayerInfos recheck sound. Clicking the panel
 * itself hides without saving.
 */
using UnityEngine;

public class PanelSettingController : MonoBehaviour
{
    private UIPanel panle;
    public static PanelSettingController mInstance;
    public UICheckbox soundOn, soundOff, shakeOn, shakeOff;
    public GameObject go_Ok;
    private bool isShake;
    private bool isSoundOn = true;

    private void Awake()
    {
        mInstance = this;
    }

	void Start() 
	{
        // Show and HideComplete use this panel, so Start must have run before either is called.
        panle = gameObject.GetComponent<UIPanel>();

        soundOn.onStateChange += SoundOnClick;
        soundOff.onStateChange += SoundOffClick;
        shakeOn.onStateChange += ShakeOnClick;
        shakeOff.onStateChange += ShakeOffClick;
        UIEventListener.Get(go_Ok).onClick += OKClick;
        UIEventListener.Get(gameObject).onClick += PanelClick;
	}

    public void Show()
    {
        print(PlayerPrefs.GetString("IsShake", "False") + "***************************************************");
        
        panle.enabled = true;
        iTween.MoveTo(gameObject, iTween.Hash("y", 0, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true));

        // Defaults are sound on and shake off, written before the checkboxes are read.
        if (!PlayerPrefs.HasKey("IsSoundOn"))
        {
            PlayerPrefs.SetString("IsSoundOn", "True");
        }

        if (!PlayerPrefs.HasKey("IsShake"))
        {
            PlayerPrefs.SetString("IsShake", "False");
        }
        print( PlayerPrefs.GetString("IsShake") + "**************************---------------------");
        if (PlayerPrefs.GetString("IsSoundOn") == "True")
        {
            soundOn.isChecked = true;
            soundOff.isChecked = false;
           
        }
        else
        {
            soundOn.isChecked = false;
            soundOff.isChecked = true;
        }

        if (PlayerPrefs.GetString("IsShake") == "True")
        {
            shakeOn.isChecked = true;
            shakeOff.isChecked = false;
        }
        else
        {
            shakeOn.isChecked = false;
            shakeOff.isChecked = true;
        }
    }

    public void Hide()
    {
        // Moves the panel to local y 1000, and only after the tween ends does HideComplete disable
        // it.
        iTween.MoveTo(gameObject, iTween.Hash("y", 1000, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true, "oncomplete", "HideComplete", "oncompletetarget", gameObject));
    }

    void HideComplete()
    {
        panle.enabled = false;
    }

    /// <summary>
    /// Each handler acts only when its checkbox turns on, so the other box of the pair turning off
    /// changes nothing.
    /// </summary>
    void SoundOnClick(bool _is)
    {
        if (_is)
            isSoundOn = true;
    }

    void SoundOffClick(bool _is)
    {
        if (_is)
            isSoundOn = false;
    }

    void ShakeOnClick(bool _is)
    {
        if (_is)
            isShake = true;
    }

    void ShakeOffClick(bool _is)
    {
        if (_is)
            isShake = false;
    }

    void OKClick(GameObject _go)
    {
        // Adding string.Empty turns the bool into "True" or "False", the same text Show compares
        // against.
        PlayerPrefs.SetString("IsSoundOn", isSoundOn + string.Empty);
        PlayerPrefs.SetString("IsShake", isShake + string.Empty);

            Hide();
            GetPlayerInfos.mInstance.CheckSoundOn();
    }

    /// <summary>
    /// Closes without writing the pending choices, so the next Show restores the saved ones.
    /// </summary>
    void PanelClick(GameObject _go)
    {
        Hide();
    }
    
}
