/*
 * Keeps a DontDestroyUI object in the scene when inOrDe is true, finding it by name or clone name
 * and otherwise instantiating the prefab; when inOrDe is false, destroys it.
 */
using UnityEngine;

public class DontDestroyUIController : MonoBehaviour {
	public GameObject dontDestroyUI;
	public bool inOrDe = true;
	
	void Awake()
	{
		GameObject go = GameObject.Find("DontDestroyUI");
		
		if(go == null)
		{
			go = GameObject.Find("DontDestroyUI(Clone)");
		}
		if(!inOrDe)
		{
			if(go)
			{
				GameObject.Destroy(go);
			}
			return;
		}
		if(!go)
		{
			go = Instantiate(dontDestroyUI) as GameObject;
			go.name = "DontDestroyUI";
			print("I CREATE IT");
		}
	}
}
