/*
 * Shows one player's nickname on a button and passes clicks on to a handler supplied in the item
 * data.
 */
using UnityEngine;
using System;
using Time = CTime;
public class PlayerItem : UIButtonSound,IGameItem<SPlayerItem>
{
    public UILabel label_Player;
    public int PlayerId
    {
        get;
        set;
    }
    public string Nickname
    {
        get
        {
            // Nickname has no field of its own; it reads and writes the label text.
            return label_Player.text;
        }
        set
        {
            label_Player.text = value;
        }
    }

    public void SetItem(SPlayerItem item)
    {
        PlayerId = item.PlayerId;
        Nickname = item.Nickname;
        // The lambda captures this item and skips the call when its OnClick is null.
        UIEventListener.Get(this.gameObject).onClick += (obj) => { if (item.OnClick != null) { item.OnClick(obj); } };
        GameButton.Enable(this);
    }

    public void OnCentextMenu(Vector3 vec3)
    {
    }
}

public struct SPlayerItem
{
    public string Nickname { get; set; }
    public int PlayerId { get; set; }
    public System.Action<GameObject> OnClick { get; set; }
}
