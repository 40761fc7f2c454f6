/*
 * Runs a scripted new-player guide whose current step is kept in PlayerPrefs under
 * "TutorialsIndex" and mirrored in the tutorialsIndex property. StartTutorials seeds the step from
 * the player's server-side progress, rewinding some mid-sequence steps to a scene entry point and
 * parking the real step in tempIndex. While the static isUpdate flag is set, Update matches the
 * loaded scene name and step to a coroutine that frames a control with four mask pieces, tweens a
 * pointer onto it and places a speech bubble. SerPrefs advances the step and reports it to the web
 * server. Jump asks the server to skip the guide, then fills the player with finished-guide values
 * and loads the main scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB.Model;

public class TutorialsController : Photon.MonoBehaviour {
	
	/// <summary>
	/// Set true whenever SerPrefs advances a step and false once Jump's server call returns; this
	/// class only writes it.
	/// </summary>
	[HideInInspector]
	public bool isTask = true;
	/// <summary>
	/// Ids already passed to SerPrefs(string); a repeated id is ignored, so each id advances the
	/// step at most once until GetTaskReward clears the list.
	/// </summary>
	private List<string> hiIndex = new List<string>();
	/// <summary>
	/// Backing field for tutorialsIndex; the setter compares against it so that repeated
	/// assignments of the same value do nothing.
	/// </summary>
	private int _tutorialsIndex;
	/// <summary>
	/// Static handle assigned in Start; if several instances start, the last one wins.
	/// </summary>
	public static TutorialsController mySelf = null;
	/// <summary>
	/// Set to 0.2 by SerPrefs(string) and back to 1.2 by SerPrefs().
	/// </summary>
	private float itime = 1.2f;
	/// <summary>
	/// Skip button; Reset parks it, Update places it per scene and deactivates it once the stored
	/// step reaches 30.
	/// </summary>
	public GameObject JumpGO;

	/// <summary>
	/// Assigning a new nonzero value while PlayerInfo.isTutorials is set raises
	/// EventController.Tutorial with the step offset by 7, e.g. step 5 raises Tutorial(12). Update
	/// assigns from PlayerPrefs every frame, so the event fires only when the stored step actually
	/// changes.
	/// </summary>
	public int tutorialsIndex{
		set{ 
			if(value != _tutorialsIndex){
				_tutorialsIndex = value;
				if(value != 0 && EventController.mInstance != null && PlayerInfo.isTutorials){
					EventController.mInstance.Tutorial(value + 7);
				}
			}
		}
		get{return _tutorialsIndex;}
	}

	public GameObject Click;
	public GameObject BAPointer;
	public GameObject Bubble;
	public GameObject BubbleSprite;
	public UILabel BubbleLabel;
	/// <summary>
	/// Mask rig: the coroutines push Model1 left along x, Model2 right along x, Model3 up along y
	/// and Model4 down along y, so the gap left between them frames the target. Models itself is
	/// moved to z -30 to sit in front, and Reset parks it at x -3000.
	/// </summary>
	public GameObject Models;
	public GameObject Model1;
	public GameObject Model2;
	public GameObject Model3;
	public GameObject Model4;

	/// <summary>
	/// Static gate for all of Update's work; StartTutorials and SerPrefs set it, while
	/// GetTaskReward and the step-30 branch clear it.
	/// </summary>
	public static bool isUpdate = false;
	/// <summary>
	/// Only created in StartTutorials' step-0 branch.
	/// </summary>
	private TutorialsServer Server;
	/// <summary>
	/// SerPrefs advances only when Time.time is strictly greater than this, so a second call in the
	/// same frame as the last advance, or as Start, is ignored.
	/// </summary>
	private float lastHitTime = 0;
	/// <summary>
	/// Step to restore once the player enters the scene it belongs to; 0 means nothing is parked.
	/// </summary>
	private int tempIndex = 0;

	/// <summary>
	/// Registers this instance, hides the overlay with Reset, then loads the stored step; Reset
	/// must run before any step logic moves the rig.
	/// </summary>
	void Start () {
		lastHitTime = Time.time;

		Manager.Tutorials = this;
		mySelf = this;
		Reset();
		tutorialsIndex = PlayerPrefs.GetInt ("TutorialsIndex" , 0);

		#region 跳过
		// The skip button opens a confirmation box; only a confirmed answer calls Jump and hides
		// the task panel.
		UIEventListener.Get(JumpGO).onClick = delegate(GameObject go) {
			Manager.MassageBox.Show("确定要跳过教程?" , string.Empty, string.Empty, delegate(bool flag) {
				if(flag){
					Manager.Tutorials.Jump();
					UpButtonsController.mInstance.ShowTaskPanel(false);
				}
			});
		};
		#endregion
	}

	/// <summary>
	/// Reads the server-side progress with int.Parse, which throws on a non-numeric string. Step 0
	/// marks the guide active and adds the TutorialsServer component. Steps 1 to 24 are rewound to
	/// the scene entry step that Update can act on, sometimes parking the real step in tempIndex.
	/// Above 24 neither isTutorials nor isUpdate is set here. Example: server progress 11 is stored
	/// as 5 with tempIndex 9; on reaching SmithyScene, Update switches the step to 9. Steps 1, 2, 5
	/// and 20 to 22 are kept as given.
	/// </summary>
	public void StartTutorials(){
		tutorialsIndex = int.Parse(Manager.Player.TutoroalIndex);
		PlayerPrefs.SetInt("TutorialsIndex" , tutorialsIndex);

		if(tutorialsIndex == 0){
			PlayerInfo.isTutorials = true;
			isUpdate = true;
			
			Server = gameObject.AddComponent<TutorialsServer>();
			ShortCutController.mInstance.Hide();
		}else if(tutorialsIndex <= 24){
			ShortCutController.mInstance.Hide();
			PlayerInfo.isTutorials = true;
			// Steps 3 and 4 are rewound to 2 so the main scene points at the backpack; the
			// BackPack branch for step 2 then restores 3 or 4.
			if(3 <= tutorialsIndex && tutorialsIndex < 5){
				tempIndex = tutorialsIndex;
				tutorialsIndex = 2;
				PlayerPrefs.SetInt("TutorialsIndex" , 2);
			}else if(tutorialsIndex == 7 || tutorialsIndex == 6){
				tutorialsIndex = 5;
				PlayerPrefs.SetInt("TutorialsIndex" , 5);
			}else if(tutorialsIndex == 8 || tutorialsIndex == 9){
				tempIndex = tutorialsIndex;
				tutorialsIndex = 5;
				PlayerPrefs.SetInt("TutorialsIndex" , 5);
			}else if(10 <= tutorialsIndex && tutorialsIndex <= 14){
				tutorialsIndex = 5;
				tempIndex = 9;
				PlayerPrefs.SetInt("TutorialsIndex" , 5);
			}else if(tutorialsIndex == 15 || tutorialsIndex == 16){
				tempIndex = tutorialsIndex;
				tutorialsIndex = 5;
				PlayerPrefs.SetInt("TutorialsIndex" , 5);
			}else if(17 <= tutorialsIndex && tutorialsIndex <= 19){
				tutorialsIndex = 5;
				tempIndex = 16;
				PlayerPrefs.SetInt("TutorialsIndex" , 5);
			}else if(tutorialsIndex == 23 || tutorialsIndex == 24){
				tutorialsIndex = 22;
				tempIndex = 22;
				PlayerPrefs.SetInt("TutorialsIndex" , 22);
			}
			isUpdate = true;
			// Debug trace of the stored step and the update flag.
			print(PlayerPrefs.GetInt ("TutorialsIndex", 0) + "v" +  isUpdate);
		}
	}

	public void myDestroy(){
		Destroy(gameObject);
	}

	/// <summary>
	/// Starts the server-side flow only while the server's progress is at most 25. Server is
	/// assigned only in StartTutorials' step-0 branch, so this relies on that branch having run.
	/// </summary>
	public void ServerStart(){
		print("DelayLoadScene1");
		if(int.Parse(Manager.Player.TutoroalIndex) <= 25){
			Server.StartT();
		}
	}

	/// <summary>
	/// Clears isUpdate first so Update stops re-entering its branch; the stored step is unchanged,
	/// and the next SerPrefs call re-arms Update.
	/// </summary>
	public void GetTaskReward(float time){
		isUpdate = false;
		StartCoroutine(IGetTaskReward(time));
	}

	/// <summary>
	/// Closes the right task panel and frames the reward area at once. After time seconds it shows
	/// the task panel, tweens the pointer and places the bubble. hiIndex is cleared so ids seen
	/// earlier can advance the step again.
	/// </summary>
	IEnumerator IGetTaskReward(float time){
		TaskRightController.MySlef.Close(false);
		Model1.transform.localPosition = new Vector3(-210 , 0 , 0);
		Model2.transform.localPosition = new Vector3(750 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 300 , 0);
		Model4.transform.localPosition = new Vector3(0 , -580 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		yield return new WaitForSeconds(time);
		UpButtonsController.mInstance.ShowTaskPanel(true);
		BubbleLabel.text = "立即[ff0000]点击[-],领取奖励!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(170 , -175 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		// Quaternion takes raw x, y, z, w components, not Euler angles; this value and (0,0,0,0)
		// are used throughout to choose which way the bubble sprite faces.
		BubbleSprite.transform.localRotation = new Quaternion(0 , 180 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(205 , -35 , -300);
		hiIndex.Clear();
	}
	
	/// <summary>
	/// Moves the skip button, mask rig, pointer and bubble off-screen.
	/// </summary>
	void Reset(){
		JumpGO.transform.localPosition = new Vector3(0 , 500 , 0);
		Models.transform.localPosition = new Vector3(-3000 , 0 , 0);
		BAPointer.transform.localPosition = new Vector3(-1000 , 0 , 0);
		Click.transform.localPosition = new Vector3(-1000 , 0 , 0);	
		Bubble.transform.localPosition = new Vector3(-1000 , 0 , 0);	
	}

	/// <summary>
	/// Shared pattern of the step coroutines: place the mask pieces at once, wait 0.5 s, then set
	/// the bubble text, tween the pointer in local coordinates over 0.5 s on a linear ease, and set
	/// the bubble's facing and position. This one is used in MainScene at step 28.
	/// </summary>
	IEnumerator ClickLobby(){
		Model1.transform.localPosition = new Vector3(-550 , 0 , 0);
		Model2.transform.localPosition = new Vector3(510 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 460 , 0);
		Model4.transform.localPosition = new Vector3(0 , -500 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		yield return new WaitForSeconds(0.5f);
		BubbleLabel.text = "来吧!快去竞技模式熟悉下吧!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(-20 , -80 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(-90 , 150 , -300);
	}
	
	/// <summary>
	/// Used in MainScene at step 22.
	/// </summary>
	IEnumerator ClickFB(){
		Model1.transform.localPosition = new Vector3(-800 , 0 , 0);
		Model2.transform.localPosition = new Vector3(250 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 400 , 0);
		Model4.transform.localPosition = new Vector3(0 , -580 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		yield return new WaitForSeconds(0.5f);
		BubbleLabel.text = "来吧!快去副本熟悉下吧!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(-270 , -200 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(-320 , 0 , -300);
	}
	
	/// <summary>
	/// Used in FBScene at step 22.
	/// </summary>
	IEnumerator ClickTZFB(){
		Model1.transform.localPosition = new Vector3(-500 , 0 , 0);
		Model2.transform.localPosition = new Vector3(470 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 320 , 0);
		Model4.transform.localPosition = new Vector3(0 , -550 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		yield return new WaitForSeconds(0.5f);
		BubbleLabel.text = "进入挑战副本!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(-5 , -180 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(-75 , -30 , -300);
	}

	/// <summary>
	/// Used in FBScene at step 23.
	/// </summary>
	IEnumerator ClickOKFB(){
		Model1.transform.localPosition = new Vector3(-375 , 0 , 0);
		Model2.transform.localPosition = new Vector3(555 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 333 , 0);
		Model4.transform.localPosition = new Vector3(0 , -575 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		yield return new WaitForSeconds(0.5f);
		BubbleLabel.text = "[ff0000]点击[-]进入!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(95 , -180 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(30 , -30 , -300);
	}
	
	/// <summary>
	/// Used in LobbyScene at step 28.
	/// </summary>
	IEnumerator SelectRoom(){
		Model1.transform.localPosition = new Vector3(-200 , 0 , 0);
		Model2.transform.localPosition = new Vector3(770 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 360 , 0);
		Model4.transform.localPosition = new Vector3(0 , -510 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		yield return new WaitForSeconds(0.5f);
		BubbleLabel.text = "请[ff0000]点击[-]开始游戏!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(290 , -140 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 180 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(306 , -5 , -300);
	}

	/// <summary>
	/// Used in LobbyScene at step 29.
	/// </summary>
	IEnumerator SelectRoomOK(){
		Model1.transform.localPosition = new Vector3(-380 , 0 , 0);
		Model2.transform.localPosition = new Vector3(560 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 335 , 0);
		Model4.transform.localPosition = new Vector3(0 , -580 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		yield return new WaitForSeconds(0.5f);
		BubbleLabel.text = "请[ff0000]点击[-]进行游戏!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(90 , -180 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 180 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(150 , -25 , -300);
	}

	/// <summary>
	/// Used in MainScene at step 5.
	/// </summary>
	IEnumerator Tiejiangtu(){
		Model1.transform.localPosition = new Vector3(-725 , 0 , 0);
		Model2.transform.localPosition = new Vector3(205 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 530 , 0);
		Model4.transform.localPosition = new Vector3(0 , -400 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		yield return new WaitForSeconds(0.5f);
		BubbleLabel.text = "请选择铁匠铺!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(-265 , 30 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 180 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(-210 , 195 , -300);
	}

	/// <summary>
	/// Linear search of hiIndex; a known id returns with no effect, and a new id is recorded before
	/// advancing. Example: SerPrefs("a") called twice before GetTaskReward advances the step once.
	/// </summary>
	public void SerPrefs(string id){
		bool isFalg = false;
		for (int i = 0; i < hiIndex.Count; i++) {
			if(hiIndex[i] == id){
				isFalg = true;
				break;
			}
		}
		if(isFalg){
			return;
		}else{
			hiIndex.Add(id);
			itime = 0.2f;
			SerPrefs();
		}
	}
	
	/// <summary>
	/// Advances only after the time gate. Collapses all four mask pieces to the origin with Models
	/// at z -5, and hides the shortcut bar when its GameObject is inactive. It then adds 1 to the
	/// stored step (e.g. 4 becomes 5), re-arms isUpdate so Update acts on the new step next frame,
	/// and sends the player id and new step as "PI" and "C". The server reply is only printed.
	/// </summary>
	public void SerPrefs(){
		if(Time.time > lastHitTime){
			if(Models != null){
				Model1.transform.localPosition = new Vector3(0 , 0 , 0);
				Model2.transform.localPosition = new Vector3(0 , 0 , 0);
				Model3.transform.localPosition = new Vector3(0 , 0 , 0);
				Model4.transform.localPosition = new Vector3(0 , 0 , 0);
				Models.transform.localPosition = new Vector3(0 , 0 , -5);
			}
			if(ShortCutController.mInstance != null && !ShortCutController.mInstance.gameObject.active){
				ShortCutController.mInstance.Hide();
			}
			int t = PlayerPrefs.GetInt("TutorialsIndex" , 0) + 1;
			PlayerPrefs.SetInt("TutorialsIndex" , t);
			itime = 1.2f;
			isTask = true;
			isUpdate = true;
			lastHitTime = Time.time;
			Hashtable args = new Hashtable ();
			args.Add ("PI", Manager.Player.ID);
			args.Add ("C", t);
			Manager.WebServer.LoadDBCode ("Object", "CourseProgress", args, delegate(string val) {
				print("task:" + val);
			});
		}
	}

	/// <summary>
	/// Every local change happens inside the server callback, so nothing changes until the request
	/// answers. Storing step 30 makes Update hide the skip button. isUpdate is not touched here;
	/// with the stored step at 30, Update's only matching branch is the LobbyScene one.
	/// </summary>
	public void Jump(){
		Hashtable args = new Hashtable ();
		args.Add ("PI", Manager.Player.ID);
		
		Manager.WebServer.LoadDBCode ("Player", "JumpTutorials", args, delegate(string val) {	
			isTask = false;
			if(EventController.mInstance != null){
				EventController.mInstance.Tutorial(100);
			}
			PlayerPrefs.SetInt("TutorialsIndex" , 30);
			lastHitTime = Time.time;
			PlayerInfo.isTutorials = false;
			Manager.Player.TaskSubsetTxt = string.Empty;
			// Splitting an empty string by ',' yields a one-element array holding an empty string,
			// not an empty array; the same holds for Task below.
			Manager.Player.TaskSubset = Manager.Player.TaskSubsetTxt.Split(',');
			
			Manager.Player.TaskTxt = string.Empty;
			Manager.Player.Task = Manager.Player.TaskTxt.Split(',');
			Manager.Player.HistoryTask = "1,2,3,4,5,6";
			
			Manager.Player.TutoroalIndex = "30";

			// Current task set to "6" with two zero fields.
			string[] temp = {"6" , "0" , "0"};
			Manager.Player.CurrentTask = temp;
			
			TaskLeftController.MySlef.Init();
			TaskRightController.MySlef.Close(true);
			GetPlayerInfos.GetInformation(false);

			// Level and experience are set directly, and then passed again to UpdateAttributes
			// with the other values.
			BaseAttributes.Exp = 90;
			BaseAttributes.UserLevel = 4;
			
			BaseAttributes.UpdateAttributes(4500 , 0 , 20 , 90 , true);

			TextTip.mInstance.Show("恭喜你,已经顺利完成了所有新手教学.");

			// Destruction is delayed by 1 s while the main scene loads asynchronously.
			Destroy(gameObject , 1.0f);

			Application.LoadLevelAsync("MainScene");
		});
	}

	/// <summary>
	/// Used in BackPack at steps 5, 22 and 28.
	/// </summary>
	IEnumerator ReturnGO(){
		Model1.transform.localPosition = new Vector3(-95 , 0 , 0);
		Model2.transform.localPosition = new Vector3(800 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 220 , 0);
		Model4.transform.localPosition = new Vector3(0 , -800 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		yield return new WaitForSeconds(0.5f);
		BubbleLabel.text = "请[ff0000]点击[-]返回领取奖励!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(342 , -242 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(270 , -135 , -300);
	}

	/// <summary>
	/// Used in BackPack at step 4.
	/// </summary>
	IEnumerator TakeDown(){
		Model1.transform.localPosition = new Vector3(-768 , 0 , 0);
		Model2.transform.localPosition = new Vector3(90 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 425 , 0);
		Model4.transform.localPosition = new Vector3(0 , -425 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		yield return new WaitForSeconds(0.5f);
		BubbleLabel.text = "请取下武器进行强化!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(-335 , -65 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 180 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(-275 , 70 , -300);
	}

	/// <summary>
	/// Unlike the click coroutines, the Strengthen family waits before moving the mask, so the
	/// previous framing stays up for 0.5 s. Used in SmithyScene at steps 5, 10 and 17.
	/// </summary>
	IEnumerator Strengthen(){
		yield return new WaitForSeconds(0.5f);
		Model1.transform.localPosition = new Vector3(-355 , 0 , 0);
		Model2.transform.localPosition = new Vector3(510 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 575 , 0);
		Model4.transform.localPosition = new Vector3(0 , -280 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		BubbleLabel.text = "请[ff0000]双击[-]选择装备!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(85 , 88 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(20 , 200 , -300);
	}

	/// <summary>
	/// Same row as Strengthen, with the frame and pointer shifted right (pointer x 85 to 145) to
	/// reach the next slot; used at step 11.
	/// </summary>
	IEnumerator Strengthen2(){
		yield return new WaitForSeconds(0.5f);
		Model1.transform.localPosition = new Vector3(-290 , 0 , 0);
		Model2.transform.localPosition = new Vector3(570 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 575 , 0);
		Model4.transform.localPosition = new Vector3(0 , -280 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		BubbleLabel.text = "请[ff0000]双击[-]选择装备!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(145 , 88 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(80 , 200 , -300);
	}

	/// <summary>
	/// Next slot to the right, pointer x 210; used at step 12.
	/// </summary>
	IEnumerator Strengthen3(){
		yield return new WaitForSeconds(0.5f);
		Model1.transform.localPosition = new Vector3(-220 , 0 , 0);
		Model2.transform.localPosition = new Vector3(640 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 575 , 0);
		Model4.transform.localPosition = new Vector3(0 , -280 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		BubbleLabel.text = "请[ff0000]双击[-]选择装备!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(210 , 88 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(145 , 200 , -300);
	}

	/// <summary>
	/// Next slot to the right, pointer x 270; used at step 13.
	/// </summary>
	IEnumerator Strengthen4(){
		yield return new WaitForSeconds(0.5f);
		Model1.transform.localPosition = new Vector3(-160 , 0 , 0);
		Model2.transform.localPosition = new Vector3(700 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 575 , 0);
		Model4.transform.localPosition = new Vector3(0 , -280 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		BubbleLabel.text = "请[ff0000]双击[-]选择装备!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(270 , 88 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(205 , 200 , -300);
	}

	/// <summary>
	/// Same x as Strengthen but on a lower row (pointer y -65 instead of 88); used at steps 6 and
	/// 18.
	/// </summary>
	IEnumerator StrengthenDj(){
		yield return new WaitForSeconds(0.5f);
		Model1.transform.localPosition = new Vector3(-355 , 0 , 0);
		Model2.transform.localPosition = new Vector3(510 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 435 , 0);
		Model4.transform.localPosition = new Vector3(0 , -435 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		BubbleLabel.text = "请[ff0000]双击[-]选择道具!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(85 , -65 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(20 , 65 , -300);
	}

	/// <summary>
	/// The name is spliced into the prompt and the whole string is passed through LocalizeByValue.
	/// For the name used at step 14, Model2 is also pulled to z -300. Waits a full second before
	/// prompting. Called at steps 7, 14 and 19.
	/// </summary>
	IEnumerator StrengthenOn(string name){
		Model1.transform.localPosition = new Vector3(-670 , 0 , 0);
		if("熔炼" == name){
			Model2.transform.localPosition = new Vector3(400 , 0 , -300);
		}else{
			Model2.transform.localPosition = new Vector3(310 , 0 , 0);
		}
		Model3.transform.localPosition = new Vector3(0 , 300 , 0);
		Model4.transform.localPosition = new Vector3(0 , -570 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -25);
		yield return new WaitForSeconds(1.0f);
		BubbleLabel.text = MLocalization.instance.LocalizeByValue("\n请[ff0000]点击[-]" + name + "!");
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(-175 , -195 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(-235 , -35 , -300);
	}

	/// <summary>
	/// Used in SmithyScene at step 9; the bubble faces a way set by an x component, unlike the
	/// y-based facing used elsewhere.
	/// </summary>
	IEnumerator Smelt(){
		yield return new WaitForSeconds(0.5f);
		Model1.transform.localPosition = new Vector3(-215 , 0 , 0);
		Model2.transform.localPosition = new Vector3(800 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 700 , 0);
		Model4.transform.localPosition = new Vector3(0 , -210 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		BubbleLabel.text = "\n请进行熔炼!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(330 , 160 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(180 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(220 , 160 , -300);
	}

	/// <summary>
	/// Used in SmithyScene at step 16.
	/// </summary>
	IEnumerator Inlay(){
		yield return new WaitForSeconds(0.5f);
		Model1.transform.localPosition = new Vector3(-590 , 0 , 0);
		Model2.transform.localPosition = new Vector3(400 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 700 , 0);
		Model4.transform.localPosition = new Vector3(0 , -210 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		BubbleLabel.text = "\n请进行镶嵌!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(-15 , 160 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 180 , 0);
		Bubble.transform.localPosition = new Vector3(-70 , 160 , -300);
	}

	/// <summary>
	/// Used in MainScene at steps 2 and 21, SmithyScene at step 21 and FBScene at step 26.
	/// </summary>
	IEnumerator ClickBackPack(){
		Model1.transform.localPosition = new Vector3(-375 , 0 , 0);
		Model2.transform.localPosition = new Vector3(498 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 220 , 0);
		Model4.transform.localPosition = new Vector3(0 , -650 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		yield return new WaitForSeconds(0.5f);
		BubbleLabel.text = "[ff0000]点击[-]查看我的背包!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(66 , -250 , -300) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(-3 , -130 , -300);
	}
	/// <summary>
	/// Pointer and bubble use z -30 rather than the -300 used elsewhere. Used in BackPack at steps
	/// 2, 21 and 26.
	/// </summary>
	IEnumerator BackPack(){
		yield return new WaitForSeconds(0.5f);
		Model1.transform.localPosition = new Vector3(-350 , 0 , 0);
		Model2.transform.localPosition = new Vector3(510 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 560 , 0);
		Model4.transform.localPosition = new Vector3(0 , -285 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		BubbleLabel.text = "[ff0000]双击[-]此处装备武器!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(85 , 72 , -30) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(18 , 200 , -30);
	}

	/// <summary>
	/// Same as BackPack, shifted 60 units right to the next slot; used at step 27.
	/// </summary>
	IEnumerator BackPack2(){
		yield return new WaitForSeconds(0.5f);
		Model1.transform.localPosition = new Vector3(-290 , 0 , 0);
		Model2.transform.localPosition = new Vector3(580 , 0 , 0);
		Model3.transform.localPosition = new Vector3(0 , 560 , 0);
		Model4.transform.localPosition = new Vector3(0 , -285 , 0);
		Models.transform.localPosition = new Vector3(0 , 0 , -30);
		BubbleLabel.text = "[ff0000]双击[-]此处装备武器!";
		iTween.MoveTo(Click , iTween.Hash("position" , new Vector3(145 , 72 , -30) , "time" , 0.5f , "easetype" , iTween.EaseType.linear , "islocal" , true));
		BubbleSprite.transform.localRotation = new Quaternion(0 , 0 , 0 , 0);
		Bubble.transform.localPosition = new Vector3(80 , 200 , -30);
	}

	/// <summary>
	/// Rereads the stored step every frame, so PlayerPrefs writes elsewhere take effect on the next
	/// frame. Branches test scene name and step, and the first match wins. Only GetTaskReward and
	/// the step-30 branch clear isUpdate, so every other matching branch runs again on each frame,
	/// starting a new coroutine, until the step changes.
	/// </summary>
	void Update () {
		if(isUpdate){
			tutorialsIndex = PlayerPrefs.GetInt ("TutorialsIndex", 0);
			#region 启动
			if(Application.loadedLevelName == "MainScene" && tutorialsIndex == 1){
				// Collapses the mask before GetTaskReward reframes it with no delay.
				Model1.transform.localPosition = new Vector3(0 , 0 , 0);
				Model2.transform.localPosition = new Vector3(0 , 0 , 0);
				Model3.transform.localPosition = new Vector3(0 , 0 , 0);
				Model4.transform.localPosition = new Vector3(0 , 0 , 0);
				Models.transform.localPosition = new Vector3(0 , 0 , -30);
				GetTaskReward(0);
			}
			
			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 15){
				// SmithyScene steps 15 and 8 both show the reward after 1 s.
				GetTaskReward(1.0f);
			}
			
			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 8){
				GetTaskReward(1.0f);
			}
			#endregion
			#region 2个
			else if(Application.loadedLevelName == "MainScene" && tutorialsIndex == 2){
				UpButtonsController.mInstance.ShowTaskPanel(false);
				StartCoroutine(ClickBackPack());
			}
			
			else if(Application.loadedLevelName == "BackPack" && tutorialsIndex == 2){
				// Restores a step parked by StartTutorials and zeroes tempIndex so it applies
				// once.
				if(tempIndex != 0){
					tutorialsIndex = tempIndex;
					PlayerPrefs.SetInt("TutorialsIndex" , tutorialsIndex);
					tempIndex = 0;
				}
				StartCoroutine(BackPack());
			}
			
			else if(Application.loadedLevelName == "BackPack" && tutorialsIndex == 3){
				GetTaskReward(1.0f);
			}
			
			else if(Application.loadedLevelName == "BackPack" && tutorialsIndex == 4){
				UpButtonsController.mInstance.ShowTaskPanel(false);
				StartCoroutine(TakeDown());
			}
			
			else if(Application.loadedLevelName == "BackPack" && tutorialsIndex == 5){
				StartCoroutine(ReturnGO());
			}
			
			else if(Application.loadedLevelName == "MainScene" && tutorialsIndex == 5){
				StartCoroutine(Tiejiangtu());
			}

			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 5){
				// Adopts the parked step (9 or 16 from StartTutorials); tempIndex keeps its value
				// here. Example: parked 9 makes the stored step 9 while Strengthen starts this
				// frame, and on the next frame step 9 matches the Smelt branch.
				if(tempIndex != 0){
					tutorialsIndex = tempIndex;
					PlayerPrefs.SetInt("TutorialsIndex" , tutorialsIndex);
				}
				StartCoroutine(Strengthen());
			}
			
			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 6){
				if(tempIndex != 0){
					tutorialsIndex = tempIndex;
					PlayerPrefs.SetInt("TutorialsIndex" , tutorialsIndex);
				}
				// Re-asserts the guide flag at step 6.
				PlayerInfo.isTutorials = true;
				StartCoroutine(StrengthenDj());
			}

			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 7){
				if(tempIndex != 0){
					tutorialsIndex = tempIndex;
					PlayerPrefs.SetInt("TutorialsIndex" , tutorialsIndex);
				}
				StartCoroutine(StrengthenOn("强化"));
			}
			
			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 9){
				UpButtonsController.mInstance.ShowTaskPanel(false);
				StartCoroutine(Smelt());
			}
			
			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 10){
				StartCoroutine(Strengthen());
			}
			
			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 11){
				StartCoroutine(Strengthen2());
			}
			
			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 12){
				StartCoroutine(Strengthen3());
			}
			
			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 13){
				StartCoroutine(Strengthen4());
			}
			
			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 14){
				StartCoroutine(StrengthenOn("熔炼"));
			}

			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 16){
				UpButtonsController.mInstance.ShowTaskPanel(false);
				StartCoroutine(Inlay());
			}
			
			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 17){
				StartCoroutine(Strengthen());
			}
			
			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 18){
				StartCoroutine(StrengthenDj());
			}

			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 19){
				StartCoroutine(StrengthenOn("镶嵌"));
			}
			
			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 20){
				// Step 20 rewards after 3 s in SmithyScene but at once in MainScene.
				GetTaskReward(3.0f);
			}
			
			else if(Application.loadedLevelName == "MainScene" && tutorialsIndex == 20){
				GetTaskReward(0.0f);
			}
			
			else if(Application.loadedLevelName == "SmithyScene" && tutorialsIndex == 21){
				UpButtonsController.mInstance.ShowTaskPanel(false);
				StartCoroutine(ClickBackPack());
			}
			
			else if(Application.loadedLevelName == "MainScene" && tutorialsIndex == 21){
				UpButtonsController.mInstance.ShowTaskPanel(false);
				StartCoroutine(ClickBackPack());
			}
			
			else if(Application.loadedLevelName == "BackPack" && tutorialsIndex == 21){
				StartCoroutine(BackPack());
			}
			
			else if(Application.loadedLevelName == "BackPack" && tutorialsIndex == 22){
				StartCoroutine(ReturnGO());
			}
			
			else if(Application.loadedLevelName == "MainScene" && tutorialsIndex == 22){
				StartCoroutine(ClickFB());
			}
			
			else if(Application.loadedLevelName == "FBScene" && tutorialsIndex == 22){
				StartCoroutine(ClickTZFB());
			}
			
			else if(Application.loadedLevelName == "FBScene" && tutorialsIndex == 23){
				StartCoroutine(ClickOKFB());
			}
			
			else if(Application.loadedLevelName == "FBScene" && tutorialsIndex == 25){
				// FBScene step 25 shows the reward at once.
				GetTaskReward(0.0f);
			}
			
			else if(Application.loadedLevelName == "FBScene" && tutorialsIndex == 26){
				UpButtonsController.mInstance.ShowTaskPanel(false);
				// Closes the right task panel before pointing at the backpack.
				TaskRightController.MySlef.Close(true);
				StartCoroutine(ClickBackPack());
			}
			
			else if(Application.loadedLevelName == "BackPack" && tutorialsIndex == 26){
				StartCoroutine(BackPack());
			}
			
			else if(Application.loadedLevelName == "BackPack" && tutorialsIndex == 27){
				StartCoroutine(BackPack2());
			}
			
			else if(Application.loadedLevelName == "BackPack" && tutorialsIndex == 28){
				StartCoroutine(ReturnGO());
			}
			
			else if(Application.loadedLevelName == "MainScene" && tutorialsIndex == 28){
				StartCoroutine(ClickLobby());
			}

			else if(Application.loadedLevelName == "LobbyScene" && tutorialsIndex == 28){
				StartCoroutine(SelectRoom());
			}
			
			else if(Application.loadedLevelName == "LobbyScene" && tutorialsIndex == 29){
				StartCoroutine(SelectRoomOK());
			}

			else if(Application.loadedLevelName == "LobbyScene" && tutorialsIndex == 30){
				// Final step: shows the shortcut bar and calls SerPrefs, which may bump the stored
				// step to 31 and set isUpdate. Clearing isUpdate afterwards overrides that, so the
				// order matters. Progress 30 is then sent, and the controller is destroyed when
				// the server replies.
				ShortCutController.mInstance.Show();
				SerPrefs();
				PlayerInfo.isTutorials = false;
				isUpdate = false;
				Hashtable args = new Hashtable ();
				args.Add ("PI", Manager.Player.ID);
				args.Add ("C", 30);
				Manager.WebServer.LoadDBCode ("Object", "CourseProgress", args, delegate(string val) {
					Destroy(gameObject);
				});
			}
			#endregion
			#region 跳过按钮位置
			// The skip button is shown bottom-right in every scene except the four listed, where
			// it is parked above the view.
			if(Application.loadedLevelName != "LoginScene" && Application.loadedLevelName != "GameLoading" && Application.loadedLevelName != "Tutorials" && Application.loadedLevelName != "CreateNewRoleScene"){
				JumpGO.transform.localPosition = new Vector3(325 , -118 , -300);
			}else{
				JumpGO.transform.localPosition = new Vector3(0 , 500 , 0);
			}
			#endregion
			#region 隐藏跳过
			// Only checked while isUpdate is set; once the stored step reaches 30 the skip button
			// is deactivated for good.
			if(PlayerPrefs.GetInt("TutorialsIndex" , 0) >= 30){
				JumpGO.gameObject.SetActive(false);
			}
			#endregion
		}
	}
}
