using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The small room's map panel. Each button of maps stands for the map of its index (0: a random
/// map); a click tells onMapSelect the number. The room master opens it; ChangeMap closes it on
/// every client.
/// </summary>
public class LittleRoomMapSelect : MonoBehaviour
{
	public static LittleRoomMapSelect mInstance;

	public delegate void MapSelectHandler(int _num);
	public event MapSelectHandler onMapSelect;

	public List<GameObject> maps = new List<GameObject>();

	private UIPanel mPanel;

	void Awake()
	{
		mInstance = this;
		mPanel = gameObject.GetComponent<UIPanel>();
	}

	void Start()
	{
		for (int i = 0; i < maps.Count; i++)
		{
			int _num = i;
			UIEventListener.Get(maps[i]).onClick += delegate(GameObject go)
			{
				if (onMapSelect != null)
				{
					onMapSelect(_num);
				}
			};
		}
	}

	public void Show()
	{
		mPanel.enabled = true;
	}

	public void Hide()
	{
		mPanel.enabled = false;
	}
}
