/*
 * A persistent manager that keeps the high score in PlayerPrefs. On web players it shows a loading
 * bar until the Title level has streamed in; elsewhere it loads Title at once. On web players it
 * first checks the page source and URL against thisGameName under homeURL. If they differ and
 * testing is off, it opens homeURL and skips all setup. instance and highscore are static, so
 * other scenes can reach them.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameManager : MonoBehaviour {
	[System.NonSerialized]
	public static int highscore;
	[System.NonSerialized]
	public static GameManager instance;
	public GameObject loadingTex;
	public GameObject barOut;
	public GameObject barIn;
	public Transform barBlack;
	public string thisGameName;

	public bool testing = false;
	
	public GameObject stars;
	
	public void Awake (){
		var doIt = false;
		if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer){
			if (Application.srcValue != thisGameName + ".unity3d") doIt = true;
			if (string.Compare(Application.absoluteURL,homeURL + "/" + thisGameName + ".unity3d",true)!=0) doIt = true;
		}
		
		if (doIt && !testing){
			Application.OpenURL(homeURL);
		}else{
			instance = this;
			DontDestroyOnLoad(this);
			// A missing key gives 0. The score is written back only on quit.
			highscore = PlayerPrefs.GetInt("High Score");
			if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer){
				StartCoroutine(LoadingBar());
			}else{
				Application.LoadLevel("Title");
			}
		}
	}
	
	public void OnApplicationQuit (){
		PlayerPrefs.SetInt("High Score",highscore);
	}
	
	public string homeURL = "http://www.arcade-games.example";
	
	public IEnumerator LoadingBar (){
		stars.active = true;
		// WaitForSeconds uses scaled time, so at 99 times speed the 6 seconds pass in about 0.06
		// real seconds while the stars animate.
		Time.timeScale = 99;
		yield return new WaitForSeconds(6);
		Time.timeScale = 1;
		stars.renderer.enabled = loadingTex.active = barOut.active = barIn.active = barBlack.gameObject.active = true;
		while (!Application.CanStreamedLevelBeLoaded("Title")){
			var p = Application.GetStreamProgressForLevel("Title");
			Vector3 barPos = barBlack.position;
			// As progress p goes from 0 to 1, the black cover slides from x 0.25 to 0.75 and
			// shrinks from full width to nothing. At 0.5 it sits at 0.5 with half width.
			barPos.x = Mathf.Lerp(.25f,.75f,p);
			barBlack.position = barPos;
			Vector3 barScale = barBlack.localScale;
			barScale.x = Mathf.Lerp(1,0,p);
			barBlack.localScale = barScale;
			yield return null;
		}
		Application.LoadLevel("Title");
	}
}
