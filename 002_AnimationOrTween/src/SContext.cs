/*
 * Carries one context-menu entry's owning menu, text, enabled state and optional click callback.
 */
using UnityEngine;
using System;

public struct SContext
{
	public ContextMenu Root {
		get;
		set;
	}
	
	public string ContextItemText {
		get;
		set;
	}
	
	public bool Enabled {
		get;
		set;
	}

	public Action<GameObject> OnClick;
}
