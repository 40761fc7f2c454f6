/*
 * Keeps three item slots in sync across on-screen sprites, PlayerPrefs and PlayerInfo. Each
 * property setter stores the value in a static field shared by all instances. It then hides the
 * slot's sprite when the value is empty, or shows the sprite of that name otherwise. It saves the
 * value under the matching key and copies it into PlayerInfo. Start reloads all three from
 * PlayerPrefs, where a missing key gives an empty string and so a hidden slot.
 */
using UnityEngine;

public class PropertySet : MonoBehaviour {

    public UISprite sprite_property0, sprite_property1, sprite_property2;
    public static string _property0, _property1, _property2;

    public string property0
    {
        get { return _property0; }
        set { _property0 = value; if (value == string.Empty) { sprite_property0.enabled = false; PlayerPrefs.SetString("property0", value); } else { sprite_property0.enabled = true; sprite_property0.spriteName = value; PlayerPrefs.SetString("property0", value); } PlayerInfo.property_0 = value; }
    }
    public string property1
    {
        get { return _property1; }
        set { _property1 = value; if (value == string.Empty) { sprite_property1.enabled = false; PlayerPrefs.SetString("property1", value); } else { sprite_property1.enabled = true; sprite_property1.spriteName = value; PlayerPrefs.SetString("property1", value); } PlayerInfo.property_1 = value; }
    }
    public string property2
    {
        get { return _property2; }
        set
        {
            _property2 = value;
            if (value == string.Empty)
            {
                sprite_property2.enabled = false;
                PlayerPrefs.SetString("property2", value);
            }
            else
            {
                sprite_property2.enabled = true;
                sprite_property2.spriteName = value;
                PlayerPrefs.SetString("property2", value);
            }
            PlayerInfo.property_2 = value;
        }
    }

    void Start()
    {
        property0 = PlayerPrefs.GetString("property0");
        property1 = PlayerPrefs.GetString("property1");
        property2 = PlayerPrefs.GetString("property2");
    }

    /// <summary>
    /// Fills the first empty slot in the order 0, 1, 2. With slots "", "a", "", a call with "b"
    /// fills slot 0. When all three slots are filled, the name is dropped.
    /// </summary>
    public void SetProperty(string name)
    {
        if (string.IsNullOrEmpty(property0))
        {
            property0 = name;
        }
        else if (string.IsNullOrEmpty(property1))
        {
            property1 = name;
        }
        else if (string.IsNullOrEmpty(property2))
        {
            property2 = name;
        }
    } 

    /// <summary>
    /// Values other than 0, 1 or 2 change nothing.
    /// </summary>
    public void ClearProperty(int num)
    {
        if (num == 0) { property0 = string.Empty; }
        else if (num == 1) { property1 = string.Empty; }
        else if (num == 2) { property2 = string.Empty; }
    }
}
