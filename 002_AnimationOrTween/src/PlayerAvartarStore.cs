using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the avatars the loading screen made for the battle, group 0 and group 1, so the result
/// screens can show them again after the loading screen is gone. Hide takes them in, hidden;
/// Show puts group 0 in a row under the first place and group 1 under the second (none: group 1
/// stays hidden).
/// </summary>
public class PlayerAvartarStore : MonoBehaviour
{
	public static PlayerAvartarStore mInstance;

	public List<GameObject> avartars_Group0 = new List<GameObject>();
	public List<GameObject> avartars_Group1 = new List<GameObject>();

	public float space = 150f;

	void Awake()
	{
		mInstance = this;
	}

	public void Hide()
	{
		foreach (GameObject _go in avartars_Group0)
		{
			Keep(_go);
		}
		foreach (GameObject _go in avartars_Group1)
		{
			Keep(_go);
		}
	}

	void Keep(GameObject _go)
	{
		_go.transform.parent = transform;
		_go.SetActive(false);
	}

	public void Show(Transform _group0, Transform _group1)
	{
		PutInRow(avartars_Group0, _group0);
		if (_group1 != null)
		{
			PutInRow(avartars_Group1, _group1);
		}
	}

	void PutInRow(List<GameObject> _avartars, Transform _parent)
	{
		for (int i = 0; i < _avartars.Count; i++)
		{
			_avartars[i].transform.parent = _parent;
			_avartars[i].transform.localPosition = new Vector3(i * space, 0, -1);
			_avartars[i].SetActive(true);
		}
	}
}
