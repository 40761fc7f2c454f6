/*
 * Shows one context-menu entry. SetItem copies an SContext's text and owning menu into this item,
 * enables or disables the button, and adds a click handler that runs the item's callback if one is
 * set.
 */
using UnityEngine;

public class ContextItem : UIButtonSound, IGameItem<SContext>
{
	public UILabel lb_ContextItemText;
	public ContextMenu contextMenuRoot;

	#region IGameItem<SContext> implementation

	public string ContextItemText {
		get {
			return lb_ContextItemText.text;
		}
		set {
			lb_ContextItemText.text = value;
		}
	}

	public void SetItem (SContext item)
	{
		ContextItemText = item.ContextItemText;
		contextMenuRoot = item.Root;
		if (item.Enabled) {
			GameButton.Enable (this);
		} else {
			GameButton.Disable (this);
		}
		UIEventListener.Get (gameObject).onClick += delegate(GameObject obj) {
			if (item.OnClick != null) {
				item.OnClick (obj);	
			}
			// Hide runs even when OnClick is null, so every click closes the owning menu.
			contextMenuRoot.Hide (new Vector3 ());
		};
	}

	public void OnCentextMenu (Vector3 vec3)
	{
	}
	#endregion
}
