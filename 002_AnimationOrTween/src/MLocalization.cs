using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's text localization. The scripts are written with their source text, and
/// LocalizeByValue gives that text in the current language. A language is a text file whose
/// lines read "source = translation"; a text that no line maps comes back as it is. The chosen
/// language is saved in PlayerPrefs "Language".
/// </summary>
public class MLocalization : MonoBehaviour
{
	static MLocalization mInst;

	/// <summary>
	/// The one in the scene, or a new one without languages when there is none. It is kept
	/// across scene loads.
	/// </summary>
	public static MLocalization instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = FindObjectOfType(typeof(MLocalization)) as MLocalization;
				if (mInst == null)
				{
					mInst = new GameObject("_MLocalization").AddComponent<MLocalization>();
				}
			}
			return mInst;
		}
	}

	public TextAsset[] languages;

	private string mLanguage = string.Empty;
	private Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public string currentLanguage
	{
		get
		{
			return mLanguage;
		}
		set
		{
			mLanguage = value;
			mDictionary = new Dictionary<string, string>();
			PlayerPrefs.SetString("Language", value);
			if (languages == null) return;
			foreach (TextAsset asset in languages)
			{
				if (asset != null && asset.name == value)
				{
					Load(asset.text);
					return;
				}
			}
		}
	}

	void Awake()
	{
		if (mInst != null && mInst != this)
		{
			Destroy(gameObject);
			return;
		}
		mInst = this;
		DontDestroyOnLoad(gameObject);
		string first = languages != null && languages.Length > 0 && languages[0] != null ? languages[0].name : string.Empty;
		currentLanguage = PlayerPrefs.GetString("Language", first);
	}

	void Load(string text)
	{
		foreach (string line in text.Split('\n'))
		{
			int split = line.IndexOf('=');
			if (split > 0)
			{
				mDictionary[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
			}
		}
	}

	public string LocalizeByValue(string value)
	{
		string text;
		return value != null && mDictionary.TryGetValue(value, out text) ? text : value;
	}
}
