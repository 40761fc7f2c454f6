using UnityEngine;
using System.Collections;
using DB.Model;
using System.Collections.Generic;

public class MonsterController : Photon.MonoBehaviour { 
	public FBMonsterDetail Monster;
	/// <summary>
	/// Set only by Death for kind 7; once true, Hit no longer returns the model to its idle clip
	/// after the hit clip.
	/// </summary>
	bool isDeath = false;
	public Transform midTransform;
	public int MID;
	GameObject BirthPoints;
	/// <summary>
	/// Recomputed by Update from CheckColor; true means the point under midTransform is transparent
	/// or over nothing, so gravity may pull the monster down.
	/// </summary>
	bool canDowmn = true;
	/// <summary>
	/// Update keeps gravity off for the first 0.2 seconds after Start records this time.
	/// </summary>
	public float beginTime ;
	float checkColor;
	/// <summary>
	/// Selects layer 14 only, the single layer CheckColor raycasts against; hit and leftRightHit
	/// hold the last raycast result.
	/// </summary>
	RaycastHit hit; int layerMask = 1 << 14;
	bool leftRightHit; 
	public SmoothMoves.BoneAnimation animation;
	string animationName;
	bool isLeft;
	bool isRight;
	/// <summary>
	/// Walk target, set by MyStatrKill to Monster.InGameMobility units left or right of the start;
	/// Update ends the walk near it.
	/// </summary>
	public Vector3 endV3;
	GameObject go;
	bool isTrigger;
	/// <summary>
	/// Incremented once per MyEndKill; it picks the kind-7 attack and hit clips and, for kind 6,
	/// when Rebirth fires. Add starts its copy at -2 and Rebirth its copy at -1.
	/// </summary>
	public int Count;
	public int ScotID;
	AudioSource audioSource;
	/// <summary>
	/// Position restored by ReSetTransform for every kind except 6.
	/// </summary>
	public Vector3 Point;
	/// <summary>
	/// Scale given to the monster that Rebirth creates; Add fills it with the scale of the monster
	/// it hid.
	/// </summary>
	public Vector3 PreV3;
	public bool isUseGravity;
	/// <summary>
	/// Static, so it holds whichever monster ran Start last.
	/// </summary>
	static MonsterController MySelf;
	/// <summary>
	/// Collider of the player currently touched, set by the trigger callbacks and cleared by
	/// OnTriggerExit; Kill uses it as the target.
	/// </summary>
	Collider playerOther;
	/// <summary>
	/// Layer 15 only, the same layer the trigger callbacks treat as a player; Explode searches it.
	/// </summary>
	public int ElayerMask = 1 << 15;
	public bool isInit = false;

	/// <summary>
	/// True for the object that ReSetTransform parks as the template Dan; Start then shrinks its
	/// model to zero scale.
	/// </summary>
	public bool isDan = false;


	/// <summary>
	/// MID of the monster that Add replaced with this copy.
	/// </summary>
	public 	int PreGOMID = -10;
	AudioClip audioClip;
	/// <summary>
	/// Position of the monster that Add replaced; Rebirth flies the restored monster to its y.
	/// </summary>
	Vector3 flyTransform = Vector3.zero;
	
	GameObject Weaponbullet;
	bool isMeshColor;
	bool isMeshColorNull;
	Vector3 myPreV3;
	/// <summary>
	/// Countdown for the kind-4 colour pulse in Update, restarting at 240 when it reaches zero.
	/// </summary>
	float updateMeshColor = 240f;
	public int cutacctkpalyerid;


	/// <summary>
	/// Setting this starts or stops a leftward walk: it tells the manager on the master client,
	/// faces the model left when true and cross-fades between the _W walk and _I idle clips.
	/// </summary>
	public 	bool IsLeft {
		get{
			return isLeft;
		}
		set{
			// Only the master client reports walk start and end, so each move is announced once.
			if(value)
			{if(PhotonNetwork.isMasterClient)
				{ Manager.FBManager.MIsLeft(MID);}}
			
			if(!value)
			{if(PhotonNetwork.isMasterClient)
					Manager.FBManager.EndWalk(this);}

			// Example: with animationName Mst_03 this is Mst_03_I, and Mst_03_W when walking.
			string name =  animationName + "_I";
			if(value)
			{
				// The 180 rotation is the facing used for lower x, matching the checks elsewhere
				// that use it when the player is to the left.
				go.transform.localRotation = new Quaternion (0,180,0,0);
				name = animationName  + "_W";
			}
		// Cross-fading only when the clip is not already playing keeps a running clip from
		// restarting on repeated sets.
		if (animation != null && !animation.IsPlaying (name)) {
			animation.CrossFade (name, 0.1f);
		}
			
			isLeft = value;
		}
	}


	/// <summary>
	/// Mirror of IsLeft for a rightward walk; the zero rotation is the facing used for higher x.
	/// </summary>
	public 	bool IsRight {
		get{
			return isRight;
		}
		set{
		if(value)
		{if(PhotonNetwork.isMasterClient)
			{ Manager.FBManager.MIsRight(MID);}}

		if(!value)
		{if(PhotonNetwork.isMasterClient)
			{ Manager.FBManager.EndWalk(this);}}

			
			string name =  animationName+ "_I";
			if(value)
			{go.transform.localRotation = new Quaternion (0,0,0,0);
				name =  animationName + "_W";}
			if (animation != null && !animation.IsPlaying (name)) {
				animation.CrossFade (name, 0.1f);
			}
			
			isRight = value;
		}
	}

	/// <summary>
	/// Loads Sounds/ plus name from Resources on every call and plays it once, only when the clip
	/// exists and sound is switched on.
	/// </summary>
	void PlayAudio(string name)
	{
		print (name);
		audioClip = Resources.Load("Sounds/" + name, typeof(AudioClip)) as AudioClip;
		if (audioClip != null &&GameManager.mInstance.isSoundOn) {
			audioSource.clip = audioClip;
			audioSource.PlayOneShot (audioClip);
		}
		else
		{
		}
	}
	
	/// <summary>
	/// A kind-6 monster becomes the template held in Manager.FBManager.Dan: it is moved to x 800,
	/// removed from the head display and the Monsters dictionary, and marked isDan; other kinds
	/// return to Point with gravity off.
	/// </summary>
	public void ReSetTransform()
	{
		if(Monster.Mkind == 6)
		{
			Manager.FBManager.Dan=gameObject;
			gameObject.transform.position =new Vector3(800f,0,0);

			if(Manager.FBManager.PlayerHeadShow.ContainsKey(0-MID)){
				Manager.FBManager.PlayerHeadShow.Remove(0-MID);}

			if(Manager.FBManager.Monsters.ContainsKey(MID)){
				Manager.FBManager.Monsters.Remove(MID);}

			isDan = true;
			isUseGravity = true;
		}

		else{	
			isUseGravity = false;
			gameObject.transform.position = Point;
		}
	}

	/// <summary>
	/// Coroutine run once by Unity: it loads or finds the model, derives the clip prefix, waits for
	/// placement, registers the monster and finally sets up the collider and minimap icon.
	/// </summary>
	IEnumerator Start () {
		// Static field, so each new monster overwrites it.
		MySelf = this;

		audioSource = gameObject.GetComponent<AudioSource>();
		if (Monster != null) {
				beginTime = Time.time;
		// With exactly one child the model is loaded from Monster/ plus MPerfab and parented here;
		// with more, a clone already present, as after Instantiate in Add or Rebirth, is reused.
		if(transform.GetChildCount()==1)
			{
				go = Instantiate(Resources.Load("Monster/"+Monster.MPerfab)) as GameObject; 
				go.transform.parent = this.transform;
			}
			else
			{		print ( Monster.MPerfab+"(Clone)");
				go =transform.FindChild(Monster.MPerfab+"(Clone)").gameObject;
				// For this prefab the master client advances the manager's Index as soon as the
				// reused model is found.
				if(Monster.MPerfab ==  "Ani_Mst_09_01_Prefab")
				{
					if(PhotonNetwork.isMasterClient)
					Manager.FBManager.Index = Manager.FBManager.Index + 1;
				}
			}
			
			animation = go.GetComponent<SmoothMoves.BoneAnimation>();
			// Example: a model named Ani_Mst_03_Prefab(Clone) gives animationName Mst_03, the
			// prefix for clips such as Mst_03_A.
			animationName = go.name.Replace ("Ani_", string.Empty).Replace ("_Prefab(Clone)", string.Empty);
				go.transform.localPosition = new Vector3(0,-0.45f,0);
			// The half-second pause lets the position settle before choosing the facing from the
			// side of the origin the monster stands on.
			yield return new WaitForSeconds(0.5f);
			if(gameObject.transform.position.x>0)
			{

				go.transform.localRotation = new Quaternion (0,180,0,0);
			}
		// A parked template keeps a zero-scale model so it stays invisible; a kind-6 monster in
		// play is shrunk to 0.006 and every non-template is registered with the manager.
		if (!isDan) {

				if(Monster.Mkind == 6)
				{
					go.transform.localScale = new Vector3(0.006f,0.006f,0);
				}

			Manager.FBManager.AddPlayerBattleAbility(this);			
		}
		else
			{
				go.transform.localScale = new Vector3(0.0f,0,0);
			}
			// Kinds other than 6 wait one more second, so Update does not move them until isInit
			// is set.
			if(Monster.Mkind !=6)
				{
					yield return new WaitForSeconds(1.0f);
				}

			isInit = true;
		}
		// Remembers the settled position after the waits above.
		myPreV3 = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y,gameObject.transform.position.z);
		SetMonster();

		// The icon is kept in miniMap so later code can hide and show it.
		miniMap = MiniMapManager.mInstance.AddMiniMap(transform,1,false);
		miniMap.Show();

	}

	/// <summary>
	/// Sizes the BoxCollider and offsets the model per prefab; heights are multiplied by
	/// SetCollider, so Ani_Mst_03_Prefab on difficulty 3 gets height 1.2 times 2, which is 2.4.
	/// </summary>
	void SetMonster()
	{ BoxCollider bc = gameObject.GetComponent<BoxCollider>();
		
		if (Monster.MPerfab == "Ani_Mst_01_Prefab") {
			bc.size = new Vector3 (0.6f, 0.7f*SetCollider(), 2);
			go.transform.localPosition = new Vector3(0,-0.45f,0);
		} else if (Monster.MPerfab == "Ani_Mst_02_01_Prefab") {
			bc.size = new Vector3 (0.9f, 1.0f*SetCollider(), 2);
			go.transform.localPosition = new Vector3(0.2f,-0.45f,0);
		} else if (Monster.MPerfab == "Ani_Mst_02_02_Prefab") {
			bc.size = new Vector3 (0.8f, 0.9f*SetCollider(), 2);
			go.transform.localPosition = new Vector3(0.2f,-0.45f,0);
		} else if (Monster.MPerfab == "Ani_Mst_03_Prefab") {
			bc.size = new Vector3 (0.6f, 1.2f*SetCollider(), 2);
			go.transform.localPosition = new Vector3(0,-0.5f,0);
		} else if (Monster.MPerfab == "Ani_Mst_04_02_Prefab") {
			bc.size = new Vector3 (0.3f, 0.7f*SetCollider(), 2);
			go.transform.localPosition = new Vector3(0,-0.35f,0);
		} else if (Monster.MPerfab == "Ani_Mst_04_01_Prefab") {
			bc.size = new Vector3 (0.3f, 0.5f*SetCollider(), 2);
			go.transform.localPosition = new Vector3(0,-0.45f,0);
		} else if (Monster.MPerfab == "Ani_Mst_05_Prefab") {
			bc.size = new Vector3 (1, 0.6f*SetCollider(), 2);
			go.transform.localPosition = new Vector3(-0.25f,-0.1f,0);
		} else if (Monster.MPerfab == "Ani_Mst_06_Prefab") {

			bc.size = new Vector3 (0.4f, 0.7f*SetCollider(), 2);
			bc.center = new Vector3 (0, 0.3f, 0);
			go.transform.localPosition = new Vector3(0,-0.25f,0);
		} else if (Monster.MPerfab == "Ani_Mst_07_Prefab") {
			bc.size = new Vector3 (0.8f, 0.9f*SetCollider(), 2);
			go.transform.localPosition = new Vector3(-0.1f,-0.45f,0);
		} else if (Monster.MPerfab == "Ani_Mst_08_01_Prefab") {
			bc.size = new Vector3 (0.8f, 1.0f*SetCollider(), 2);
			go.transform.localPosition = new Vector3(0,-0.45f,0);

		} else if (Monster.MPerfab == "Ani_Mst_08_02_Prefab") {
			bc.size = new Vector3 (1.2f, 2.5f*SetCollider(), 2);
			go.transform.localPosition = new Vector3(0f,-0.5f,0);
		} else if (Monster.MPerfab == "Ani_Mst_08_03_Prefab") {
			bc.size = new Vector3 (1.2f, 0.6f*SetCollider(), 2);
			go.transform.localPosition = new Vector3(0.25f,-0.45f,0);
		} else if (Monster.MPerfab == "Ani_Mst_09_01_Prefab") {
			// Here the whole size vector is scaled, giving (4, 2, 4) on difficulty 2 or 3.
			bc.size = new Vector3 (2, 1, 2)*SetCollider();
			// The model offset depends on which side of the origin the monster stands.
			if(gameObject.transform.position.x>0)
			{
				go.transform.localPosition = new Vector3(-0.5f,-0.45f,0);
			}
			else
			{
				go.transform.localPosition = new Vector3(0.5f,-0.45f,0);
			}
		} else if (Monster.MPerfab == "Ani_Mst_09_02_Prefab") {
			// This prefab keeps the same size on every difficulty.
			bc.size = new Vector3 (0.5f, 0.7f, 2);
			go.transform.localPosition = new Vector3(0f,-0.35f,0);
		}

	}   IEnumerator MyStatrKill()
	{
        // MyStatrKill plays one attack, branching on Monster.Mkind; isOKKill lets the trigger
        // callbacks start melee until MyEndKill clears it.
        isOKKill = true;
        print(Monster.Mkind + "MyStatrKill");
		// For walking kinds only the monster whose MID matches CutTBDragOrbitID becomes
		// TBDragOrbit.Player; other kinds always do.
		if (Monster.Mkind == 1 || Monster.Mkind == 4||Monster.Mkind == 3) {
			if (MID == Manager.FBManager.CutTBDragOrbitID) {
				TBDragOrbit.Player = gameObject;
			}
		} else {
			TBDragOrbit.Player = gameObject;}
		// Only the master client waits here before the attack starts.
		if(PhotonNetwork.isMasterClient)
		{yield return new WaitForSeconds(1.5f);}

		// Turns on the Update branch that walks the monster and applies ground checks.
		isUseGravity = true;
		// Walking kinds standing right of the player go left; kind 3 hides its icon, head display
		// and starts fading its mesh.
		if(Monster.Mkind !=2 &&Monster.Mkind != 6&&Monster.Mkind != 7&&Monster.Mkind != 5&&gameObject.transform.position.x > Manager.FBManager.GetPlayerTransform(this).x)
		{
			if(Monster.Mkind ==3)
			{
				miniMap.Hide();
				isMeshColor = true;

				Manager.FBManager.PlayerHeadShow[0-MID].HideByRate(0f);
			}
				
			// If a living player is already in contact, the walk is skipped and the melee starts
			// at once; the player id is parsed from the collider name, so Player_3 gives 3.
			if(isTrigger 	&& !Manager.FBManager.Playersdeath.ContainsKey(int.Parse(playerOther.gameObject.name.Replace("Player_", string.Empty))))
			{
			StartCoroutine (Kill());
			}
			else
			{
					if (Monster.Mkind == 1 || Monster.Mkind == 4||Monster.Mkind == 3) {
						if (MID == Manager.FBManager.CutTBDragOrbitID) {
						TBDragOrbit.Weapon = gameObject;
						}
					} 
					// isLeftEdge is false after an edge has been entered on the left, and then the
					// attack ends without walking.
					if(isLeftEdge)
					{
						// A non-master client polls every 0.1 seconds until isLeftRight is set
						// from outside, and walks left only when it is 0, resetting it to -1.
						while(!PhotonNetwork.isMasterClient&&isLeftRight==-1){
							yield return new WaitForSeconds(0.1f);}
						if(PhotonNetwork.isMasterClient)
						{
							IsLeft = true;
						}
						else if(isLeftRight == 0)
						{
							isLeftRight = -1;
							IsLeft = true;}
					// The walk target is InGameMobility units to the left; Update calls EndKill
					// when it gets close.
					endV3 = transform.position - new Vector3 (Monster.InGameMobility, 0,0);}else
					{
					EndKill();}
			}

			yield break;
		}




		// Mirror of the block above for a monster left of the player, walking right when
		// isLeftRight is 1.
		if(Monster.Mkind !=2 &&Monster.Mkind != 6&&Monster.Mkind != 7&&Monster.Mkind != 5&&gameObject.transform.position.x < Manager.FBManager.GetPlayerTransform(this).x)
		{
				if(Monster.Mkind ==3)
				{isMeshColor = true;
					miniMap.Hide();
					Manager.FBManager.PlayerHeadShow[0-MID].HideByRate(0f);

				}

			if(isTrigger  && !Manager.FBManager.Playersdeath.ContainsKey(int.Parse(playerOther.gameObject.name.Replace("Player_", string.Empty))))
			{	StartCoroutine (Kill());}
			else
			{
					if (Monster.Mkind == 1 || Monster.Mkind == 4||Monster.Mkind == 3) {
						if (MID == Manager.FBManager.CutTBDragOrbitID) {
						TBDragOrbit.Weapon = gameObject;
						}
					} 
			if(isRightEdge)
			{
                
			endV3 = transform.position + new Vector3 (Monster.InGameMobility, 0,0);

				while(!PhotonNetwork.isMasterClient&&isLeftRight==-1){
					yield return new WaitForSeconds(0.1f);}
				if(PhotonNetwork.isMasterClient)
				{IsRight = true;}
				else if(isLeftRight == 1)
				{isLeftRight = -1;
					IsRight = true;}}
				
			else
			{
				EndKill();}
			}
			
			yield break;
		}

		// Kind 2 stands still and throws one bullet, clearing TBDragOrbit.Weapon until the bullet
		// sets it.
		if (Monster.Mkind == 2) {

			TBDragOrbit.Weapon=null;
			string name =  animationName + "_A";
			if (animation != null && !animation.IsPlaying (name)) {
				animation.CrossFade (name, 0.1f);
			}
			
			Hashtable _info = new Hashtable();
			_info.Add("position", gameObject.transform.position);
			_info.Add("rotation", new Quaternion(0, 0, 0, 1));
			_info.Add("force", 0.5099936f);
			_info.Add("angel", 40.0f + 5.00349f);
			_info.Add("face", 2);
			
			
			// The bullet leaves three quarters into the attack clip; a 1.2 second clip fires it
			// after 0.9 seconds.
			yield return new WaitForSeconds(animation[name].length/4f*3f);
			
			PlayAudio(Monster.CastSFX);
			// InstantiateBullet runs this callback right after firing, which returns the model to
			// idle and ends the attack.
			InstantiateBullet(_info,((bool isb)=>{
				name = animationName + "_I";
				if (animation != null && !animation.IsPlaying (name)) {
					animation.CrossFade (name, 0.1f);
				}
				EndKill();
			}));


		}


		// Kind 5 walks away from the centre: at x 3 it walks left, at x -3 right, and at exactly 0
		// left; EndKill then fires its bullet through Kill.
		if (Monster.Mkind == 5) {
			// A monster shrunk to zero scale by Add ends its attack immediately without walking.
			if(transform.localScale.x == 0 && transform.localScale.y == 0)
			{yield return new WaitForSeconds(0f);
				EndKill();}
			else
			{
			TBDragOrbit.Weapon=gameObject;
			if(gameObject.transform.position.x > 0)
			{endV3 = transform.position - new Vector3 (Monster.InGameMobility, 0,0);
				IsLeft = true;}
			else if(gameObject.transform.position.x < 0){endV3 = transform.position + new Vector3 (Monster.InGameMobility, 0,0);
				IsRight = true;
			}
			else{endV3 = transform.position - new Vector3 (Monster.InGameMobility, 0,0);
				IsLeft = true;
			}}
		}
		
		// Kind 6 waits, then on the master client calls Rebirth once Count reaches
		// Monster.FullmoveNum; otherwise it only ends the attack.
		if (Monster.Mkind == 6) {

			yield return new WaitForSeconds(0.5f);
			if(PhotonNetwork.isMasterClient&&Count == Monster.FullmoveNum){
				StartCoroutine(Rebirth());
				}
			else
			{EndKill();}
		}

		// Kind 7 fires one bullet when Count is 0, two when it is 1 and three afterwards, 0.3
		// seconds apart, using the _02 clips at Count 0 and the _03 clips otherwise.
		if (Monster.Mkind == 7) {
			TBDragOrbit.Weapon=null;
			print("-------------------------------------" + Count);
			string name =  animationName + "_03" + "_A";
			if (Count == 0) {
				name =  animationName + "_02" + "_A";
			}
			if (animation != null && !animation.IsPlaying (name)) {
				animation.CrossFade (name, 0.1f);
			}
			
			yield return new WaitForSeconds(animation[name].length/2f);
			Hashtable _info = new Hashtable();
			_info.Add("position", gameObject.transform.position);
			_info.Add("rotation", new Quaternion(0, 0, 0, 1));
			_info.Add("force", 0.5099936f);
			_info.Add("angel", 40.0f + 5.00349f);
			_info.Add("face", 2);
			if(Count == 0)
			{if (animation != null) {
					animation.CrossFade (name, 0.1f);}
				
				yield return new WaitForSeconds(animation[name].length/5f);

				PlayAudio(Monster.CastSFX);
				InstantiateBullet(_info,null);
			}
			else if(Count == 1)
			{if (animation != null) {
					animation.CrossFade (name, 0.1f);}
				
				yield return new WaitForSeconds(animation[name].length/5f);


				PlayAudio(Monster.CastSFX);
				InstantiateBullet(_info,null);
				yield return new WaitForSeconds(0.3f);
				InstantiateBullet(_info,null);
			}
			else
			{	if (animation != null) {
					animation.CrossFade (name, 0.1f);
				}
				yield return new WaitForSeconds(animation[name].length/5f);
				PlayAudio(Monster.CastSFX);
				InstantiateBullet(_info,null);
				yield return new WaitForSeconds(0.3f);
				InstantiateBullet(_info,null);
				yield return new WaitForSeconds(0.3f);
				InstantiateBullet(_info,null);
				
				
			}
			yield return new WaitForSeconds(0.3f);
			// The idle clip matches the attack clip chosen above, so the pose changes
			// consistently.
			if(Count == 0)
			{
				name =  animationName + "_02" +"_I";
			}
			else
			{	name =  animationName +"_03"+ "_I";}


			if (animation != null && !animation.IsPlaying (name)) {
				animation.CrossFade (name, 0.1f);
			}
			
			yield return new WaitForSeconds(animation[name].length/2f);
			 EndKill();
			
		}

	}

	/// <summary>
	/// Spawns a WeaponChopper bullet at the given position and rotation, attaches this monster's
	/// effects and aims it at the player, turning the model to face the player too; of the info
	/// table only position and rotation are read.
	/// </summary>
	void InstantiateBullet(Hashtable _info,System.Action<bool> action)
	{
		Vector3 Position =  (Vector3) _info["position"];
		Quaternion Rotation = (Quaternion) _info["rotation"];
		float force = (float) _info["force"];
		float angel = (float) _info["angel"];
		int face = (int) _info["face"];

		GameObject bulletGo = Instantiate(Resources.Load("WeaponChopper"), Position, Rotation) as GameObject;
		print (bulletGo.gameObject+"++++++++"+Position);
		BulletScript bullet = bulletGo.GetComponent<BulletScript>();
		// For kind 7 only the first bullet becomes TBDragOrbit.Weapon, so later bullets in the
		// volley leave it unchanged.
		if(Monster.Mkind == 7)
		{
			if(TBDragOrbit.Weapon == null)
			{
				TBDragOrbit.Weapon = bulletGo;
			}
		}
		else
		{
			TBDragOrbit.Weapon=bulletGo;
		}
		Effects _effect = new Effects();
		_effect.WeaponCastSoundUrl = Monster.CastSFX;
		_effect.WeaponHitEffectUrl = Monster.HitFx;
		_effect.WeaponCastEffectUrl = Monster.CastFx;
		_effect.WeaponHitSoundUrl = Monster.HitSFX;

		// The defending player is taken from the manager's RandomPlayerID before the shot.
		Manager.FBManager.DefenceMonsterID = Manager.FBManager.RandomPlayerID;
		

		// The bullet carries the negated MID as its owner, the same negated id used for head
		// displays and hit reports.
		bullet.SetBullet("3",string.Empty, _effect, false,-MID,1);
		Manager.DebugTXT = Manager.FBManager.GetPlayerTransform(this)+"";
		Vector3 playerPosition = Manager.FBManager.GetPlayerTransform(this);
		// For these kind-5 prefabs the first ShootByPosition argument is 1 when the player is less
		// than one unit away horizontally and 20 otherwise; every other case uses 12.
		if(Monster.Mkind == 5 && (Monster.MPerfab == "Ani_Mst_09_01_Prefab" || Monster.MPerfab == "Ani_Mst_05_Prefab"))
		{
				if (gameObject.transform.position.x > playerPosition.x) {
						go.transform.localRotation =      new Quaternion (0, 180, 0, 0);
						// Example: monster at x 5 and player at x 4.5 differ by 0.5, so 1 is used.
						if(gameObject.transform.position.x-playerPosition.x<1)
						{bullet.ShootByPosition(1,playerPosition);}
						else
						{
						bullet.ShootByPosition(20,playerPosition);}
				} else {
						go.transform.localRotation = new Quaternion (0, 0, 0, 0);
					if(playerPosition.x-gameObject.transform.position.x<1)
					{bullet.ShootByPosition(1,playerPosition);}
					else{
				bullet.ShootByPosition(20,playerPosition);}
			}
		}
		else if (Monster.MPerfab == "Ani_Mst_08_01_Prefab") {
			if (gameObject.transform.position.x > playerPosition.x) {
				go.transform.localRotation = new Quaternion (0, 180, 0, 0);
			} else {
				go.transform.localRotation = new Quaternion (0, 0, 0, 0);
			}
			bullet.ShootByPosition (12, playerPosition);
		} else {
			if (gameObject.transform.position.x > playerPosition.x) {
				go.transform.localRotation = new Quaternion (0, 180, 0, 0);
			} else {
				go.transform.localRotation = new Quaternion (0, 0, 0, 0);
			}
			bullet.ShootByPosition (12, playerPosition);
		}
		// The callback runs synchronously after the shot, before this method returns.
		if(action != null)
		{
			action(true);
		}
	}

  

	/// <summary>
	/// Ends an attack: kind 5 first turns toward the player and starts Kill, which fires its
	/// bullet, and every kind then runs MyEndKill.
	/// </summary>
	void EndKill()
	{



		print("Monster.Mkind EndKill" + MID);
		if(Monster.Mkind == 5)
		{
			Vector3 _pv = Manager.FBManager.GetPlayerTransform(this);
			if(gameObject.transform.position.x > _pv.x)
			{
				go.transform.localRotation = new Quaternion(0, 180, 0, 0);
			}
			else{
				go.transform.localRotation = new Quaternion(0, 0, 0, 0);
			}
			StartCoroutine(Kill());
		}
        StartCoroutine(MyEndKill());

	}

    /// <summary>
    /// Finishes an attack after waiting for bullets and for the other walkers, then advances the
    /// shared Index on the master client or resets CutMonsterID on others, and finally resets
    /// Count, isOKKill and gravity.
    /// </summary>
    IEnumerator MyEndKill()
    {Manager.FBManager.IsMonserOver = true;
		myPreV3 = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y,gameObject.transform.position.z);
		print(MID+"---MyEndKill"+Monster.Mkind);
		// Only the current monster or a walking kind takes part in this hand-off.
		if (FBManager.CutMonsterID == Monster.ID ||Monster.Mkind == 1 || Monster.Mkind == 4||Monster.Mkind == 3)
			{
				// Bullet kinds wait 1.5 seconds, then poll every 0.2 seconds until
				// TBDragOrbit.Weapon is cleared.
				if (Monster.Mkind != 1 && Monster.Mkind != 4 && Monster.Mkind != 6&&Monster.Mkind != 3) {
				yield return new WaitForSeconds(1.5f);
					while(TBDragOrbit.Weapon!=null){
						yield return new WaitForSeconds(0.2f);}

				}
				yield return new WaitForSeconds(0.8f);
				// Walking kinds share one round: each monster other than the CutTBDragOrbitID one
				// adds one to OneRoundIndex, and that monster waits until the index equals
				// OneRoundCount before advancing.
				if (Monster.Mkind == 1 || Monster.Mkind == 4||Monster.Mkind == 3) {
					if (MID == Manager.FBManager.CutTBDragOrbitID) {
						print(Manager.FBManager.OneRoundIndex+"|"+Manager.FBManager.OneRoundCount);
					// Polls every 0.1 seconds; with OneRoundCount 3, this loop ends after the
					// third increment.
					while(Manager.FBManager.OneRoundIndex !=Manager.FBManager.OneRoundCount)
							{
							yield return new WaitForSeconds(0.1f);}
						
						if(PhotonNetwork.isMasterClient)
						{
						Manager.FBManager.Index = Manager.FBManager.Index + 1;
						}
						else
						{
						FBManager.CutMonsterID = -1000;
						}
					}
					else
					{Manager.FBManager.OneRoundIndex ++;}
				} else {
                   // Here the wait is a single 0.1 second pause while a bullet still exists.
                   if(Monster.Mkind ==2 ||Monster.Mkind ==5 ||Monster.Mkind == 7)
                   {
						if(TBDragOrbit.Weapon != null)
						{
							yield return new WaitForSeconds(0.1f);
						}
                   }

					if(PhotonNetwork.isMasterClient)
					{
					Manager.FBManager.Index = Manager.FBManager.Index + 1;}
					else
					{
						FBManager.CutMonsterID = -1000;
					}
				}

			}
		// Walking kinds rise for one second through Update and Up.
		if(Monster.Mkind == 1 || Monster.Mkind == 4||Monster.Mkind == 3)
		{
			isUp = true;
		}
			// Count advances once per finished attack, which drives the kind-6 and kind-7 choices
			// in MyStatrKill.
			Count++;

            isOKKill = false;
			if(Monster.Mkind == 1 || Monster.Mkind == 4||Monster.Mkind == 3)
			{
            yield return new WaitForSeconds(1.0f);
			isUp = false;
			}

            // With gravity off the Update movement branch stops until the next attack.
            isUseGravity = false;
        }

	/// <summary>
	/// Public entry point that starts an attack, only for the current monster or walking kinds.
	/// </summary>
	public void MyStartKill()
	{
		if(FBManager.CutMonsterID == Monster.ID||Monster.Mkind == 1 || Monster.Mkind == 4||Monster.Mkind == 3)
		{
			
			StartCoroutine(MyStatrKill());
		}
	}
	
	/// <summary>
	/// Each frame this runs the mesh colour effects, the walk and ground checks and the post-attack
	/// rise.
	/// </summary>
	void Update () {

				if (isMeshColor) {
					if(Monster.Mkind == 4)
					{if (updateMeshColor <=0) {
							updateMeshColor = 240;
												} else if (updateMeshColor>0&&updateMeshColor <= 120) {
							updateMeshColor -= 0.8f;
							animation.mMeshColor.g  +=0.01f;
							animation.mMeshColor.b += 0.01f;
												} else if (updateMeshColor <= 240&&updateMeshColor >= 120) {

							updateMeshColor -= 0.8f ;
							animation.mMeshColor.g  -=0.01f;
							animation.mMeshColor.b -= 0.01f;
												}
					}
					else
					{if(animation.mMeshColor.a <= 0){
							isMeshColor = false;}
						
					animation.mMeshColor.a -=0.01f;}

				}
				if (isMeshColorNull) {
					print("kkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkk");
					if(animation.mMeshColor.a >= 1)
						{isMeshColorNull = false;
						}
					animation.mMeshColor.a +=0.01f;
				}

				// Movement runs only after Start finished and while gravity is on, for the current
				// monster or walking kinds, and for kind 6 at any time.
				if (isInit && isUseGravity && (FBManager.CutMonsterID == Monster.ID || Monster.Mkind == 1 || Monster.Mkind == 4 || Monster.Mkind == 3) || isInit && isUseGravity && Monster.Mkind == 6) {
								if (FBManager.CutMonsterID == Monster.ID || Monster.Mkind == 1 || Monster.Mkind == 4 || Monster.Mkind == 3) {
										// The walk ends when within Monster.Speed units of endV3:
										// with Speed 2, endV3.x 3 and x 4.5 the gap is 1.5, so the
										// monster stops and ends the attack.
										if (isLeft && transform.position.x - endV3.x < Monster.Speed || isRight && endV3.x - transform.position.x < Monster.Speed) {
				   							TBDragOrbit.Weapon=null;
					
												IsLeft = false;
												IsRight = false;
												EndKill ();
										}
										if (isLeft) {
						
												Left ();
										} else if (IsRight) {
							
												Right ();
										}
								}
						// Gravity is enabled only for non-kind-5 monsters over a transparent point
						// after the 0.2 second start delay; otherwise vertical velocity is zeroed
						// so the monster stands still vertically, and kind 6 gets its collider
						// back.
						if(Monster.Mkind != 5 && canDowmn && Time.time - beginTime > 0.2f)
								rigidbody.useGravity = true;
						else
						{if(Monster.Mkind == 6)
							{BoxCollider bc = gameObject.GetComponent<BoxCollider>();
								bc.enabled = true;
							}
							rigidbody.useGravity = false;
							rigidbody.velocity = new Vector3(rigidbody.velocity.x,0,rigidbody.velocity.z);
						}
						// This prefab never falls, since canDowmn stays false for it.
						if (Monster.MPerfab == "Ani_Mst_08_01_Prefab") {
								canDowmn = false;
						} else {

								// Alpha 0 or no hit at all, returned as -1, both count as empty
								// space below the monster.
								checkColor = CheckColor (midTransform.position);
								if (checkColor == 0 || checkColor == -1)
										canDowmn = true;
								else
										canDowmn = false;
						}
			}
		
				// isUp is set by MyEndKill for walking kinds.
				if (isUp) {
						Up ();
				}
				
		}

	bool isUp;
	/// <summary>
	/// Lifts the monster out of solid texture: while the last check was opaque it probes 0.1 higher
	/// and moves up 0.1 if that point is opaque too; when the last check was empty it stops rising.
	/// </summary>
	void Up ()
	{
		if(checkColor != 0 &&checkColor!= -1 )
		{
	
		checkColor = CheckColor (midTransform.position+new Vector3(0,0.1f,0));
		if (checkColor != 0 && checkColor != -1) {
			// Vector3.Lerp clamps its factor to 1, so at a frame time of 0.016 the factor 16 moves
			// the full 0.1 in one frame.
			transform.position = Vector3.Lerp (transform.position, transform.position + new Vector3(0,0.1f,0), Time.deltaTime * 1000);
		}
		}
		else
		{
			isUp = false;
		}

	}

	/// <summary>
	/// Moves toward endV3 at Monster.Speed units per second, first stepping up 0.1 the same way as
	/// Up when the ground check is opaque.
	/// </summary>
	void Left ()
	{

		if(checkColor != 0 &&checkColor!= -1 )
		{
		checkColor = CheckColor (midTransform.position+new Vector3(0,0.1f,0));
		if (checkColor != 0 && checkColor != -1) {
			transform.position = Vector3.Lerp (transform.position, transform.position + new Vector3(0,0.1f,0), Time.deltaTime * 1000);
		}
		transform.position = Vector3.MoveTowards (transform.position, endV3, Time.deltaTime * Monster.Speed);
		}
		else
		{
			transform.position = Vector3.MoveTowards (transform.position, endV3, Time.deltaTime * Monster.Speed);
		}
	}

	/// <summary>
	/// Same as Left; the direction comes only from endV3.
	/// </summary>
	void Right ()
	{
		if(checkColor != 0 &&checkColor!= -1 )
		{
					checkColor = CheckColor (midTransform.position+new Vector3(0,0.1f,0));
					if (checkColor != 0 && checkColor != -1) {
						transform.position = Vector3.Lerp (transform.position, transform.position + new Vector3(0,0.1f,0), Time.deltaTime * 1000);
					}
			transform.position = Vector3.MoveTowards (transform.position, endV3, Time.deltaTime * Monster.Speed);		}
		else
		{
			transform.position = Vector3.MoveTowards (transform.position, endV3, Time.deltaTime * Monster.Speed);
		}

	}

	/// <summary>
	/// Raycasts along +z from the point against layer 14 and returns the alpha of the hit texture's
	/// pixel, or -1 on a miss.
	/// </summary>
	public float CheckColor(Vector3 checkPosition)
	{
		leftRightHit = Physics.Raycast (checkPosition, Vector3.forward, out hit, Mathf.Infinity, layerMask);
		
		
		if (leftRightHit) {
			Texture2D texture = (Texture2D)hit.transform.gameObject.renderer.material.mainTexture;
			Vector2 pixelUV = hit.textureCoord;
			
			// Example: texture coordinate (0.5, 0.25) on a 512 by 256 texture reads pixel (256,
			// 64).
			float xx = pixelUV.x * texture.width;
			float yy = pixelUV.y * texture.height; 
			
			int x = Mathf.RoundToInt (xx);
			int y = Mathf.RoundToInt (yy);
			return texture.GetPixel (x, y).a;
			
			
		} else
			return -1;
	}
	
	/// <summary>
	/// Melee attack: stops walking, plays the _A clip, applies the hit partway through, shows an
	/// effect, then either reports the hit or, for kind 5, fires a bullet, and returns to idle.
	/// </summary>
	IEnumerator Kill()
	{
		print ("kill");
		// Marks contact so MyStatrKill goes straight to melee.
		isTrigger = true;
		IsRight = false;
		IsLeft = false;
		string name =  animationName + "_A";
		
		if (animation != null && !animation.IsPlaying (name)) {
			animation.CrossFade (name, 0.1f);
		}
		
		// The hit lands at a share of the clip: half for kind 4, a quarter for kind 5, a third for
		// Ani_Mst_08_02_Prefab and two thirds otherwise; a 1.2 second clip waits 0.8 seconds by
		// default.
		if(Monster.Mkind == 4)
		{
			yield return new WaitForSeconds(animation[name].length/2f);
		}else if(Monster.Mkind == 5)
		{yield return new WaitForSeconds(animation[name].length/4f);}
		else if(Monster.MPerfab == "Ani_Mst_08_02_Prefab")
		{yield return new WaitForSeconds(animation[name].length/3f);}
		else
		{
		yield return new WaitForSeconds(animation[name].length/3f*2);
		}
		GameObject Particlego = null;
		// Walking kinds play the hit sound and effect, and on the master client damage nearby
		// players through Explode; other kinds use the cast effect.
		if(Monster.Mkind ==1||Monster.Mkind ==3 ||Monster.Mkind ==4 )
		{
			PlayAudio(Monster.HitSFX);
			Particlego = Instantiate (Resources.Load ("FX/Particals/" + Monster.HitFx)) as GameObject;
			print (playerOther + "playerOther");
			if (playerOther != null && PhotonNetwork.isMasterClient) {
				Explode ();
			}
			
		}else
		{Particlego = Instantiate (Resources.Load ("FX/Particals/" + Monster.CastFx)) as GameObject;}
		if (Particlego != null) {
			PlayAudio(Monster.CastSFX);
			GameObject chargeParticle = Particlego;
			chargeParticle.transform.parent = gameObject.transform;
			// The effect is placed one unit, or 1.5 for Ani_Mst_08_02_Prefab, toward the touched
			// player, or on the left when no player is touched.
			switch (Monster.MPerfab) {
			case "Ani_Mst_08_02_Prefab":
				if (playerOther != null) {
					if (playerOther.transform.position.x > transform.position.x) {
						chargeParticle.transform.localRotation = new Quaternion (0, 0, 0, 0);
						chargeParticle.transform.localPosition = new Vector3 (1.5f, -0.5f, 0);
					} else {
						chargeParticle.transform.localRotation = new Quaternion (0, 180, 0, 0);
						chargeParticle.transform.localPosition = new Vector3 (-1.5f, -0.5f, 0);
					}
				} else {
					chargeParticle.transform.localRotation = new Quaternion (0, 180, 0, 0);
					chargeParticle.transform.localPosition = new Vector3 (-1.5f, -0.5f, 0);
				}
				break;
			case "Ani_Mst_01_Prefab":
				if (playerOther != null) {
					if (playerOther.transform.position.x > transform.position.x) {
						chargeParticle.transform.localRotation = new Quaternion (0, 180, 0, 0);
						chargeParticle.transform.localPosition = new Vector3 (1f, 0f, 0);
					} else {
						chargeParticle.transform.localRotation = new Quaternion (0, 0, 0, 0);
						chargeParticle.transform.localPosition = new Vector3 (-1f, 0f, 0);
					}
				} else {
					chargeParticle.transform.localRotation = new Quaternion (0, 0, 0, 0);
					chargeParticle.transform.localPosition = new Vector3 (-1f, 0f, 0);
				}
				break;
			case "Ani_Mst_02_01_Prefab":
				if (playerOther != null) {
					if (playerOther.transform.position.x > transform.position.x) {
						chargeParticle.transform.localRotation = new Quaternion (0, 180, 0, 0);
						chargeParticle.transform.localPosition = new Vector3 (1f, 0f, 0);
					} else {
						chargeParticle.transform.localRotation = new Quaternion (0, 0, 0, 0);
						chargeParticle.transform.localPosition = new Vector3 (-1f, 0f, 0);
					}
				} else {
					chargeParticle.transform.localRotation = new Quaternion (0, 0, 0, 0);
					chargeParticle.transform.localPosition = new Vector3 (-1f, 0f, 0);
				}
				break;
			
			case "Ani_Mst_03_Prefab":
				if (playerOther != null) {
					if (playerOther.transform.position.x > transform.position.x) {
						chargeParticle.transform.localRotation = new Quaternion (0, 180, 0, 0);
						chargeParticle.transform.localPosition = new Vector3 (1, 0f, 0);
					} else {
						chargeParticle.transform.localRotation = new Quaternion (0, 0, 0, 0);
						chargeParticle.transform.localPosition = new Vector3 (-1, 0f, 0);
					}
				} else {
					chargeParticle.transform.localRotation = new Quaternion (0, 0, 0, 0);
					chargeParticle.transform.localPosition = new Vector3 (-1, 0f, 0);
				}
				break;
				
				
			case "Ani_Mst_04_01_Prefab":
				if (playerOther != null) {
					if (playerOther.transform.position.x > transform.position.x) {
						chargeParticle.transform.localRotation = new Quaternion (0, 180, 0, 0);
						chargeParticle.transform.localPosition = new Vector3 (1, 0f, 0);
					} else {
						chargeParticle.transform.localRotation = new Quaternion (0, 0, 0, 0);
						chargeParticle.transform.localPosition = new Vector3 (-1, 0f, 0);
					}
				} else {
					chargeParticle.transform.localRotation = new Quaternion (0, 0, 0, 0);
					chargeParticle.transform.localPosition = new Vector3 (-1, 0f, 0);
				}
				break;
				
				
			case "Ani_Mst_07_Prefab":
				if (playerOther != null) {
					if (playerOther.transform.position.x > transform.position.x) {
						chargeParticle.transform.localRotation = new Quaternion (0, 180, 0, 0);
						chargeParticle.transform.localPosition = new Vector3 (1, 0f, 0);
					} else {
						chargeParticle.transform.localRotation = new Quaternion (0, 0, 0, 0);
						chargeParticle.transform.localPosition = new Vector3 (-1, 0f, 0);
					}
				} else {
					chargeParticle.transform.localRotation = new Quaternion (0, 0, 0, 0);
					chargeParticle.transform.localPosition = new Vector3 (-1, 0f, 0);
				}
				
				break;
			default:
				chargeParticle.transform.localRotation = new Quaternion (0, 0, 0, 0);
				chargeParticle.transform.localPosition = new Vector3 (0, 0f, 0);
				break;
			}
			
			
			
			
			// Each effect is removed after one second.
			Destroy (chargeParticle, 1f);
		}else
		{
			print (Monster.CastFx + "|" + Monster.HitFx + "Particlego       is   null");

		}
		// Waits half the attack clip again before reporting.
		yield return new WaitForSeconds(animation[name].length/2f);
		if(Monster.Mkind !=5)
		{
			// On non-master clients the touched player is hit directly with full rate, after
			// DefenceMonsterID is set to that player's key in Players.
			if (playerOther != null && !PhotonNetwork.isMasterClient) {
				Hashtable info = new Hashtable();
				info.Add("DistanceRate", 1f);
				info.Add("AttackPlayerID", -this.MID);
				
				foreach(int _id in Manager.FBManager.Players.Keys)
				{
					if(Manager.FBManager.Players[_id] == playerOther.gameObject.name)
					{
						Manager.FBManager.DefenceMonsterID = _id;
						break;
					}
				}
				
				playerOther.SendMessageUpwards ("BeHitted", info, SendMessageOptions.DontRequireReceiver);
			}
			// Kind 5 does not call EndKill here, since its EndKill started this coroutine.
			EndKill ();}
		else
		{
			Hashtable _info = new Hashtable();
			_info.Add("position", gameObject.transform.position);
			_info.Add("rotation", new Quaternion(0, 0, 0, 1));
			_info.Add("force", 0.5099936f);
			_info.Add("angel", 40.0f + 5.00349f);
			_info.Add("face", 2);
			InstantiateBullet(_info,null);
		}
		// The model returns to the idle clip after either ending.
		name =  animationName + "_I";

		if (animation != null && !animation.IsPlaying (name)) {
			animation.CrossFade (name, 0.1f);
		}
	}
	/// <summary>
	/// Plays the hit clip and then idle; kind 7 picks clips by Count, so Count 1 uses the _02_H
	/// clip and Count 3 or more the _03_H clip.
	/// </summary>
	IEnumerator Hit()
	{
		if(Monster.Mkind != 7)
		{string name =  animationName + "_H";
			if (animation != null && !animation.IsPlaying (name)) {
				animation.CrossFade (name, 0.1f);
			}
			if (animation != null) {
				yield return new WaitForSeconds(animation[name].length);
			}
			
			name =  animationName + "_I";
			
			if (animation != null && !animation.IsPlaying (name)) {
				animation.CrossFade (name, 0.1f);
			}
		}
		else
		{		print("Hit");
			string name = animationName + "_01"+"_H";
			string temp = animationName + "_0"+(Count+1);
			if(Count<3)
			{
				name = temp+ "_H" ;
			}
			else
			{	name =  animationName + "_03_H";}

			if (animation != null && !animation.IsPlaying (name)) {
				animation.CrossFade (name, 0.1f);
			}
		
			yield return new WaitForSeconds(animation[name].length);
			// A kind-7 monster that started dying keeps its death clip.
			if (!isDeath) {
				if(Count<3)
				{
					name = temp+ "_I" ;
				}
				else
				{	name =  animationName + "_03_I";}
									if (animation != null && !animation.IsPlaying (name)) {
										animation.CrossFade (name, 0.1f);
									}
				}
		}
	}
	
	/// <summary>
	/// Starts the death sequence only on non-master clients; on the master client this method does
	/// nothing.
	/// </summary>
	public void MyDeath(string perm)
	{
		if(!PhotonNetwork.isMasterClient)
		{
		StartCoroutine (Death (perm));
		}

	}
	
	

	/// <summary>
	/// Replaces this monster with a copy of the template Dan at the same spot: the copy gets a new
	/// key and this monster's stats, and this monster is hidden and kept for Rebirth.
	/// </summary>
	public void Add()
	{  TBDragOrbit.Player = null;TBDragOrbit.Weapon=null;
		GameObject go = Instantiate(Manager.FBManager.Dan) as GameObject; 
		MonsterController _mc = Manager.FBManager.Dan.GetComponent<MonsterController>();
		MonsterController mc = go.GetComponent<MonsterController>();
		mc.Monster = new FBMonsterDetail ();
		// The copy gets a fresh key from the manager instead of this MID.
		int key = Manager.FBManager.GetMaxKey();
		mc.MID = key;
		mc.Monster.ID = _mc.Monster.ID;
		mc.Monster.AbsorbsDamage = _mc.Monster.AbsorbsDamage;
		mc.Monster.BirthPoint = _mc.Monster.BirthPoint;
		mc.Monster.CastFx = _mc.Monster.CastFx;
		mc.Monster.CastSFX = _mc.Monster.CastSFX;
		mc.Monster.Damage = _mc.Monster.Damage;
		mc.Monster.FBID = _mc.Monster.FBID;
		mc.Monster.HitFx = _mc.Monster.HitFx;
		mc.Monster.HitPoint = _mc.Monster.HitPoint;
		mc.Monster.HitSFX = _mc.Monster.HitSFX;
		mc.Monster.InGameMobility = _mc.Monster.InGameMobility;
		mc.Monster.MaxMount = _mc.Monster.MaxMount;
		mc.Monster.MinMount = _mc.Monster.MinMount;
		mc.Monster.Mkind = _mc.Monster.Mkind;
		mc.Monster.MName = _mc.Monster.MName;
		mc.Monster.MPerfab = _mc.Monster.MPerfab;
		mc.Monster.Speed = _mc.Monster.Speed;
		mc.Monster.WalkSFX = _mc.Monster.WalkSFX;
		// Count starts at -2, so the copy needs more finished attacks before its Count reaches
		// FullmoveNum.
		mc.Count = -2;
		// flyTransform and PreV3 store where and at what scale this monster stood, for Rebirth to
		// restore.
		mc.flyTransform = new Vector3(transform.position.x,transform.position.y,0);
		mc.isDan = false;
		mc.PreGOMID = MID;

		mc.PreV3 = new Vector3(transform.localScale.x,transform.localScale.y,transform.localScale.z);
		// Zero scale hides this monster; MyStatrKill ends kind-5 attacks at once while it stays
		// hidden.
		gameObject.transform.localScale = new Vector3(0,0,0);


		miniMap.Hide();
		print("Manager.FBManager.PlayerHeadShow[0 - MID].HideByRate(0f)"+MID);
		Manager.FBManager.PlayerHeadShow[0 - MID].HideByRate(0f);

		go.transform.position = transform.position;
		mc.isUseGravity = true;
		// The hidden monster is kept in KqMonsters by its MID, added only once.
		if(!Manager.FBManager.KqMonsters.ContainsKey(MID))
		{Manager.FBManager.KqMonsters.Add(MID,this);}
		// The master client registers the copy through the manager's Add, others add it to
		// Monsters directly; the old MID is removed either way.
		if(!PhotonNetwork.isMasterClient)
		{  Manager.FBManager.Monsters.Add(key,mc);}
		else
		{   Manager.FBManager.Add(MID,key,mc);}
		Manager.FBManager.Monsters.Remove(MID);
		// The first hidden monster becomes the template Kq; later ones are destroyed after three
		// seconds.
		if(Manager.FBManager.Kq == null)
		{ Manager.FBManager.Kq = gameObject;}
		else{Destroy(gameObject,3);}
	}
    /// <summary>
    /// Direction set from outside for non-master clients: -1 means none yet, 0 left and 1 right;
    /// MyStatrKill resets it to -1 after use.
    /// </summary>
    public int isLeftRight = -1;


	/// <summary>
	/// Replaces this kind-6 monster with a copy of the template Kq carrying its stats, a new key,
	/// Count -1 and the saved scale, flies it to the saved height, then reports this monster dead
	/// and removes it.
	/// </summary>
	public IEnumerator Rebirth()
    {  
		TBDragOrbit.Player = null;
		TBDragOrbit.Weapon=null;
		Manager.FBManager.Rebirth(MID);
        Transform tr = Instantiate(Resources.Load("FX/Particals/U_HIT_S05")) as Transform;
        if (tr != null)
        {
            GameObject _trail = Instantiate(tr.gameObject) as GameObject;
            _trail.transform.parent = transform;
            _trail.transform.localPosition = Vector3.zero;
		}
            int key = Manager.FBManager.GetMaxKey();
        GameObject gokq = Instantiate(Manager.FBManager.Kq) as GameObject;
        MonsterController oldmonster = Manager.FBManager.Kq.GetComponent<MonsterController>();
        MonsterController monster = gokq.GetComponent<MonsterController>();
        monster.Monster = new FBMonsterDetail ();
		monster.MID = key;
        monster.Monster.ID = oldmonster.Monster.ID;
        monster.Monster.AbsorbsDamage = oldmonster.Monster.AbsorbsDamage;
        monster.Monster.BirthPoint = oldmonster.Monster.BirthPoint;
        monster.Monster.CastFx = oldmonster.Monster.CastFx;
        monster.Monster.CastSFX = oldmonster.Monster.CastSFX;
        monster.Monster.Damage = oldmonster.Monster.Damage;
        monster.Monster.FBID = oldmonster.Monster.FBID;
        monster.Monster.HitFx = oldmonster.Monster.HitFx;
        monster.Monster.HitPoint = oldmonster.Monster.HitPoint;
        monster.Monster.HitSFX = oldmonster.Monster.HitSFX;
        monster.Monster.InGameMobility = oldmonster.Monster.InGameMobility;
        monster.Monster.MaxMount = oldmonster.Monster.MaxMount;
        monster.Monster.MinMount = oldmonster.Monster.MinMount;
        monster.Monster.Mkind = oldmonster.Monster.Mkind;
        monster.Monster.MName = oldmonster.Monster.MName;
        monster.Monster.MPerfab = oldmonster.Monster.MPerfab;
        monster.Monster.Speed = oldmonster.Monster.Speed;
        monster.Monster.WalkSFX = oldmonster.Monster.WalkSFX;
		monster.isDan = false;
		monster.isUseGravity = true;
        gokq.transform.localPosition = transform.position;
        monster.MID = key;


        monster.Count = -1;

		Manager.FBManager.Monsters.Add(key,monster);
				gokq.transform.localScale = PreV3;

			// iTween moves the new monster to the y saved by Add over 1.5 seconds with an
			// overshooting ease.
			iTween.MoveTo(gokq, iTween.Hash("y",flyTransform.y,"time",1.5f,"easetype", "easeInOutBack", "islocal", true));
			BoxCollider bc = gokq.GetComponent<BoxCollider>();
			bc.enabled = true;
		
		// Death is reported with the fixed value 0 before the attack ends and the object is
		// destroyed after three seconds.
		Manager.FBManager.Death(MID,"0");
        EndKill();
        Destroy(gameObject, 3f);
		
		 	yield return new WaitForSeconds(1f);
			// After one second the old monster is flattened to zero width so it disappears.
			gameObject.transform.localScale = new Vector3(0,1,1);

		if(Manager.FBManager.PlayerHeadShow.ContainsKey(MID)){
			Manager.FBManager.PlayerHeadShow[MID].HideByRate(0f);}
        
    }

	/// <summary>
	/// Disables the collider and picks a death path: kind 5 with Ani_Mst_09_01_Prefab becomes a
	/// kind-6 copy through Add, kind 4 explodes after a delay, kind 7 plays its death clip and
	/// others fade out.
	/// </summary>
	public IEnumerator Death(string perm)
	{
		BoxCollider bc = gameObject.GetComponent<BoxCollider>();
		bc.enabled = false;
		print(Monster.Mkind);
		if (Monster.Mkind == 5 && Monster.MPerfab == "Ani_Mst_09_01_Prefab") {
						yield return new WaitForSeconds(0.5f);

						Add ();
				} else {
						if (Monster.Mkind == 6) {
								Manager.FBManager.Death (MID, "0");
								Destroy (gameObject, 3);
								if (Manager.FBManager.PlayerHeadShow.ContainsKey (0 - MID)) {
										Destroy (Manager.FBManager.PlayerHeadShow [0 - MID].gameObject, 1);		
								}
						} else {
								// The master client draws a delay in [0, 5) seconds and sends it
								// with the death report; other clients parse it from perm, so the
								// explosion waits the same time everywhere, for example 2.5
								// seconds.
								if (Monster.Mkind == 4) {
										
										System.Random random = new System.Random ();
										float ir = 0;
										if (PhotonNetwork.isMasterClient) {
												ir = (float)random.NextDouble () * 5;
										} else {
												ir = float.Parse (perm);
										}
										yield return new WaitForSeconds (1f);
										isMeshColor = true;
										if (PhotonNetwork.isMasterClient) {
												Manager.FBManager.Death (MID, ir + "");
										}
										yield return new WaitForSeconds (ir);

										GameObject Particlego = Instantiate (Resources.Load ("FX/Particals/U_HIT_S04"),transform.position,Quaternion.identity) as GameObject;
					

										// Only the master client applies the explosion damage.
										if (Particlego != null && PhotonNetwork.isMasterClient) {
												Explode ();
										}

										Destroy (gameObject, 1.2f);
										if (Manager.FBManager.PlayerHeadShow.ContainsKey (0 - MID)) {
												Destroy (Manager.FBManager.PlayerHeadShow [0 - MID].gameObject, 1);		
										}

								} else {
										if (Monster.Mkind == 7) {
												isDeath = true;
												print ("Mst_06_01_D-----------------------------------------------------------------------------death--");
												animation.CrossFade ("Mst_06_01_D", 0.2f);

												Manager.FBManager.Death (MID, "0");
												// The object is destroyed just before the death clip
												// ends.
												Destroy (gameObject, animation ["Mst_06_01_D"].length - 0.1f);
												if (Manager.FBManager.PlayerHeadShow.ContainsKey (0 - MID)) {
														Destroy (Manager.FBManager.PlayerHeadShow [0 - MID].gameObject, 1);		
												}
										} else {
												// Other kinds fade through Update and are destroyed
												// after five seconds.
												isMeshColor = true;
												
												Manager.FBManager.Death (MID, "0");
												Destroy (gameObject, 5);
												if (Manager.FBManager.PlayerHeadShow.ContainsKey (0 - MID)) {
														Destroy (Manager.FBManager.PlayerHeadShow [0 - MID].gameObject, 1);		
												}
										}
								}
						}
				}
		}

	/// <summary>
	/// While a player on layer 15 stays in contact during an attack and IsKill is set, melee kinds
	/// record it so MyStatrKill can start Kill.
	/// </summary>
	void OnTriggerStay(Collider other) {

			if (FBManager.CutMonsterID == Monster.ID ||Monster.Mkind == 1 || Monster.Mkind == 4||Monster.Mkind == 3) {
        		if (Manager.FBManager.IsKill && other.gameObject.layer == 15 && isOKKill && Monster.Mkind != 2&&Monster.Mkind != 6&&Monster.Mkind != 7)
        		{
            		playerOther = other;
            		isTrigger = true;
        		}
    		}
		}
	/// <summary>
	/// Player contact during an attack starts Kill at once for melee kinds; otherwise a bullet with
	/// a positive playerID that hits another monster shows it again if kind 3, plays Hit, marks it
	/// as defender and tells the bullet to explode.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if (FBManager.CutMonsterID == Monster.ID ||Monster.Mkind == 1 || Monster.Mkind == 4||Monster.Mkind == 3)
		{
			if (Manager.FBManager.IsKill && other.gameObject.layer == 15&&isOKKill) {
				if(Monster.Mkind != 2&&Monster.Mkind != 6&&Monster.Mkind != 7)
				{
				playerOther = other;
				isTrigger = true;
				StartCoroutine (Kill ());
				}
				return;
			} 
		}
		BulletScript _bs = other.GetComponent<BulletScript>();
		if (other.gameObject.layer == 2 && FBManager.CutMonsterID != MID && _bs.playerID>0) {
			if(Monster.Mkind == 3)
			{
				miniMap.Show();
				animation.mMeshColor.a = 1f;
				if(Manager.FBManager.PlayerHeadShow.ContainsKey(0 - MID))
				{
				Manager.FBManager.PlayerHeadShow[0 - MID].HideByRate(1f);
				}
			}
			StartCoroutine (Hit());
						Manager.FBManager.DefenceMonsterID = -this.MID;
            other.gameObject.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
		} 

	}
	
	/// <summary>
	/// Leaving contact clears the target, except for kind 5, whose Kill needs no player.
	/// </summary>
	void OnTriggerExit(Collider other) {
		if (other.gameObject.layer == 15&&Monster.Mkind != 5) {
			playerOther = null;
			isTrigger = false;
				}
		
				
	}
	
	/// <summary>
	/// Sends BeHitted with rate 1 to every collider on layer 15 within four units whose name
	/// contains Player_, after setting DefenceMonsterID from the name, so Player_3 gives 3.
	/// </summary>
	void Explode(){
		float distance = 1;
		Collider[] colliders = Physics.OverlapSphere (transform.position, 4, ElayerMask);	
		foreach(Collider hit in colliders)
		{
			Vector3 closestPoint = hit.ClosestPointOnBounds(transform.position);
			float distanceToExplode = Vector3.Distance(closestPoint, transform.position);
			float rate= 1.0f - Mathf.Clamp01(distanceToExplode / 4.0f);
			rate = 1;
			rate *= distance;
			Hashtable info = new Hashtable();
			info.Add("DistanceRate", rate);
			info.Add("AttackPlayerID", -this.MID);
			if(hit.gameObject.name.IndexOf("Player_")>=0)
			{
				Manager.FBManager.DefenceMonsterID = int.Parse(hit.gameObject.name.Replace("Player_", string.Empty));
			print(hit.gameObject.name+"-----------------------------!");
						hit.SendMessageUpwards ("BeHitted", info, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	Collider FindClosedPlayer(Collider[] _colliders)
	{
		float _distance = 1000;
		Collider _collider = null;
		foreach(Collider hit in _colliders)
		{
			if(hit.gameObject.layer == 15)
			{
				Vector3 closestPoint = hit.ClosestPointOnBounds(transform.position);
				float distanceToExplode = Vector3.Distance(closestPoint, transform.position);
				if(distanceToExplode < _distance)
				{
					_distance = distanceToExplode;
					_collider = hit;
				}
			}
		}

		return _collider;
	}

	

	
	/// <summary>
	/// Tags an incoming hit with this monster's negated MID and forwards it; info must not already
	/// hold DefencePlayerID, since Hashtable.Add throws on a duplicate key.
	/// </summary>
	void BeHitted(Hashtable info)
	{
		info.Add("DefencePlayerID", -this.MID);
		Manager.FBManager.RPCYouHitMe(info);
	}
	
	/// <summary>
	/// Applies difficulty once the model exists: 2 doubles the model scale, and 3 also starts a
	/// colour pulse.
	/// </summary>
	public void SetDifficulty(int difficulty)
	{
		StartCoroutine (SetByD (difficulty));
	}
	
	/// <summary>
	/// Yields one frame at a time until animation is assigned.
	/// </summary>
	IEnumerator SetByD(int di)
	{
		while (animation == null) {
			yield return 1;
				}
		if (di == 2) {
			
			animation.transform.localScale *=2;
		} else if (di == 3) {
			
			animation.transform.localScale *= 2;
			ChangeColor();
		}
	}


	/// <summary>
	/// Cleared by OnEdgeEnter for the entered side and restored by OnEdgeExit, so MyStatrKill skips
	/// walking toward a blocked edge.
	/// </summary>
	bool isLeftEdge = true;
	bool isRightEdge = true;
	/// <summary>
	/// Starts an endless ping-pong of r, g and b between 1 and 0.5 every 0.3 seconds, except for
	/// six Monster.ID values.
	/// </summary>
	void ChangeColor()
	{
		print("ChangeColor");
		if(Monster.ID != 13 &&Monster.ID != 14 &&Monster.ID != 27 &&Monster.ID != 28 &&Monster.ID != 41 &&Monster.ID != 42)
		{iTween.ValueTo (gameObject, iTween.Hash ("from", colorFrom, "to", colorTo, "time", 0.3f, "onUpdate", "UpdateADisplay", "looptype", iTween.LoopType.pingPong));}
	}
	
	float colorFrom = 1;
	float colorTo = 0.5f;
	
	
	/// <summary>
	/// iTween calls this by name with each interpolated value.
	/// </summary>
	void UpdateADisplay(float a)
	{
		animation.mMeshColor.r = a;
		animation.mMeshColor.g = a;
		animation.mMeshColor.b = a;
	}

	/// <summary>
	/// Touching an edge blocks that side, stops the walk and ends the attack.
	/// </summary>
	void OnEdgeEnter(EdgeType _et)
	{
		if(_et == EdgeType.right)
		{
			isRightEdge = false;
			IsRight = false;
		}
		else if(_et == EdgeType.left)
		{
			isLeftEdge = false;
			IsLeft = false;
		}
		EndKill();
	}

	void OnEdgeExit(EdgeType _et)
	{
		isLeftEdge = true;
		isRightEdge = true;
	}

	/// <summary>
	/// Collider height multiplier for SetMonster: 2 on difficulty 2 or 3, otherwise 1.
	/// </summary>
	float SetCollider()
	{
		if(FBController.difficulty == 2||FBController.difficulty == 3)
			return 2;
		else
			return 1;
	}

    /// <summary>
    /// True only between the start of MyStatrKill and MyEndKill, limiting melee triggers to the
    /// attack.
    /// </summary>
    bool isOKKill = false;

	MiniMap miniMap;
}
