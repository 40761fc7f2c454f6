/*
 * Fills the attached UIPopupList with the names of MLocalization's language assets at Start and
 * selects the current language. It routes the popup's selection message to OnLanguageSelection,
 * which sets MLocalization.instance.currentLanguage.
 */
using UnityEngine;

/// <summary>
/// Simple example script of how a UIPopupList can be used to select
/// the active language.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class MLanguageSelection : MonoBehaviour
{
    UIPopupList mList;

	void Start()
    {
        mList = GetComponent<UIPopupList>();
        UpdateList();
        mList.eventReceiver = gameObject;
        mList.functionName = "OnLanguageSelection";
    }

    void UpdateList()
    {
        if (MLocalization.instance != null && MLocalization.instance.languages != null)
        {
            // Rebuilds the items from scratch and skips null assets. Nothing changes if
            // MLocalization has no instance or no languages.
            mList.items.Clear();
            for (int i = 0, imax = MLocalization.instance.languages.Length; i < imax; ++i)
            {
                TextAsset ta = MLocalization.instance.languages[i];
                if (ta != null) mList.items.Add(ta.name);
            }
            mList.selection = MLocalization.instance.currentLanguage;
        }
    }

	void OnLanguageSelection (string language)
    {
        if (MLocalization.instance != null)
            MLocalization.instance.currentLanguage = language;
    }
}
