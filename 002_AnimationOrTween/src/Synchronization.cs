using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB.Model;
using SmoothMoves;

/// <summary>
/// The battle script of each fighter, beside PlayerController on the "Charprefab" prefab: a player's fighter is
/// PhotonNetwork.Instantiate'd by its owner, a robot's is a scene object run by the master client. iniInfo is
/// the instantiation data in the order EnterGameScene gives it. The owner drives the fighter and tells the
/// others by RPC where it stands and faces, when it charges, shoots (every client flies the same bullets),
/// flies and uses a skill. Hits are judged on the master client, which sends the damage to all; each client
/// then lowers the fighter's blood in its own GameManager.playerBattleAbility, and a fighter whose blood
/// reaches 0 dies on every client. In a dungeon FBManager works the damage out and is told of the deaths.
/// </summary>
public class Synchronization : Photon.MonoBehaviour
{
	public static PlayerBattleAbility tempPlayer;			//副本里怪物的攻防样板(FBManager设置)

	public object[] iniInfo;								//角色的实例化数据
	public PlayerController playerController;
	public StrokeController strokeController;				//本机玩家的怒气条
	public AudioSource audioSource;
	public GameObject playerAvartar;						//角色形象
	public GameObject danderFire;							//必杀时身上的火焰
	public int group;
	public int maxHP;
	public int shootTime;									//连续没有打中的次数
	public int hideTime;									//隐身还剩的回合数
	public bool isBigDander;								//下一发是否为必杀

	private GameManager gameManager;
	private Effects effects = new Effects();				//武器的特效和声音
	private GameObject chargeEffect;
	private List<GameObject> bullets = new List<GameObject>();
	private Vector3 sentPosition;
	private float sentFace;
	private int shownHP = -1;
	private float shownRate = 1f;							//本机看这个角色的明暗
	private int lastAttackerID;
	private bool isDeath;
	private static bool isBlind;							//本机玩家被致盲,看不见别人

	void Awake()
	{
		iniInfo = photonView.instantiationData;
		playerController = GetComponent<PlayerController>();
		audioSource = audio;
		gameManager = GameManager.mInstance;
		if (photonView.isMine && !photonView.isSceneView)
		{
			strokeController = StrokeController.mInstance;
		}
		// A fighter run on another client is moved only by its owner's reports.
		if (!photonView.isMine)
		{
			rigidbody.isKinematic = true;
		}
		if (photonView.isSceneView)
		{
			AddRobotAbility();
		}
		// iniInfo[5] is the weapon's id in the weapon table; bare hands (0) have no effects.
		foreach (Weapon _w in GetInfosFromWebServer.weapon)
		{
			if (_w.ID == (int)iniInfo[5])
			{
				effects.WeaponChargeEffectUrl = _w.WeaponChargeEffectUrl;
				effects.WeaponChargeSoundUrl = _w.WeaponChargeSoundUrl;
				effects.WeaponChargerReleaseEffectUrl = _w.WeaponChargerReleaseEffectUrl;
				effects.WeaponChargerReleaseSoundUrl = _w.WeaponChargerReleaseSoundUrl;
				effects.WeaponCastEffectUrl = _w.WeaponCastEffectUrl;
				effects.WeaponHitEffectUrl = _w.WeaponHitEffectUrl;
				effects.WeaponHitSoundUrl = _w.WeaponHitSoundUrl;
				effects.WeaponUrberChargeEffectUrl = _w.WeaponUrberChargeEffectUrl;
				effects.WeaponUrberChargeSoundUrl = _w.WeaponUrberChargeSoundUrl;
				effects.WeaponUrberChargeReleaseEffectUrl = _w.WeaponUrberChargeReleaseEffectUrl;
				effects.WeaponUrberChargeReleaseSoundUrl = _w.WeaponUrberChargeReleaseSoundUrl;
				effects.WeaponUrberCastEffectUrl = _w.WeaponUrberCastEffectUrl;
				effects.WeaponUrberHitEffectUrl = _w.WeaponUrberHitEffectUrl;
				effects.WeaponUrberHitSoundUrl = _w.WeaponUrberHitSoundUrl;
				break;
			}
		}
	}

	/// <summary>
	/// A robot's stats come with it (EnterGameScene.InstantiateRobote): 9 the negated seat, which is its id,
	/// 10 mobility, 11 dexterity, 12 critical rate, 13 blood, 14 damage, 15 absorbs damage, 16 group. Its entry
	/// is ready before PlayerController's Start, which takes the robot's number from it.
	/// </summary>
	void AddRobotAbility()
	{
		PlayerBattleAbility _pba = new PlayerBattleAbility();
		_pba.PlayerID = (int)iniInfo[9];
		_pba.InGameMobility = (int)iniInfo[10];
		_pba.MaxInGameMobility = _pba.InGameMobility;
		_pba.Dexterity = (int)iniInfo[11];
		_pba.CriticalRate = (float)iniInfo[12];
		_pba.HitPoint = (int)iniInfo[13];
		_pba.MaxHitPoint = _pba.HitPoint;
		_pba.Damage = (float)iniInfo[14];
		_pba.AbsorbsDamage = (float)iniInfo[15];
		_pba.Group = (int)iniInfo[16];
		_pba.Delay = gameManager.initialDelay;
		_pba._transform = transform;
		_pba.synchronization = this;
		playerController.playerBattleAbility = _pba;
		GameManager.playerBattleAbility.Add(_pba);
	}

	void Start()
	{
		gameManager.onHPAdd += OnHPAdd;
		gameManager.onBigTurnChange += OnBigTurnChange;

		playerAvartar = AvartarController.mInstance.InsByHas((string)iniInfo[0], (Hashtable)iniInfo[2], (Hashtable)iniInfo[3]);
		playerAvartar.transform.parent = transform;
		playerAvartar.transform.localPosition = Vector3.zero;
		playerAvartar.GetComponent<BoneAnimation>().Play(iniInfo[0] + "_" + iniInfo[1] + "_I");

		if (strokeController)
		{
			UIEventListener.Get(strokeController.gameObject).onClick += StrokeClick;
		}
		sentPosition = transform.position;
	}

	void OnDestroy()
	{
		if (gameManager)
		{
			gameManager.onHPAdd -= OnHPAdd;
			gameManager.onBigTurnChange -= OnBigTurnChange;
		}
	}

	/// <summary>
	/// The owner reports every change of place or facing; the others then show the fighter there.
	/// </summary>
	void Update()
	{
		if (photonView.isMine)
		{
			float _face = playerAvartar.transform.localEulerAngles.y;
			if (transform.position != sentPosition || _face != sentFace)
			{
				sentPosition = transform.position;
				sentFace = _face;
				photonView.RPC("SetPosition", PhotonTargets.Others, sentPosition, sentFace);
			}
		}
		ShowBlood();
	}

	/// <summary>
	/// A report may come before this copy's Start has made the figure; the place is taken all the same.
	/// </summary>
	[RPC]
	void SetPosition(Vector3 _position, float _face)
	{
		transform.position = _position;
		if (playerAvartar)
		{
			playerAvartar.transform.localEulerAngles = new Vector3(playerAvartar.transform.localEulerAngles.x, _face, playerAvartar.transform.localEulerAngles.z);
		}
	}

	/// <summary>
	/// The head bars follow the fighter's blood in the ability list, whatever changed it: a hit, a heal, or
	/// FBManager.Bleed in a dungeon. Blood at 0 is death.
	/// </summary>
	void ShowBlood()
	{
		PlayerBattleAbility _pba = playerController.playerBattleAbility;
		if (isDeath || _pba == null || _pba.HitPoint == shownHP)
		{
			return;
		}
		shownHP = _pba.HitPoint;
		if (playerController.playerHeadShow)
		{
			playerController.playerHeadShow.SetCurretHPValue(shownHP);
			playerController.playerHeadIconShow.SetCurretHPValue(shownHP);
		}
		if (shownHP <= 0)
		{
			OnDeath(false);
		}
	}

	#region 受伤和死亡
	/// <summary>
	/// Sent up from the collider a blast reached (BulletScript, MonsterController), on every client. In a
	/// dungeon the hit goes to FBManager like a monster's, with the defender it was told of. Otherwise the
	/// master client works the damage out as FBManager does: the attacker's damage times this fighter's
	/// absorbs-damage rate times the blast's distance rate, doubled on a critical hit.
	/// </summary>
	void BeHitted(Hashtable _ht)
	{
		if (Manager.Player.IsFB)
		{
			_ht.Add("DefencePlayerID", Manager.FBManager.DefenceMonsterID);
			Manager.FBManager.RPCYouHitMe(_ht);
			return;
		}
		if (!PhotonNetwork.isMasterClient || isDeath)
		{
			return;
		}
		int _attackerID = (int)_ht["AttackPlayerID"];
		PlayerBattleAbility _attacker = null;
		foreach (PlayerBattleAbility _pba in GameManager.playerBattleAbility)
		{
			if (_pba.PlayerID == _attackerID)
			{
				_attacker = _pba;
				break;
			}
		}
		float _damage = _attacker.Damage * playerController.playerBattleAbility.AbsorbsDamage * (float)_ht["DistanceRate"];
		bool _isCritical = Random.Range(0f, 1f) < _attacker.CriticalRate;
		if (_isCritical)
		{
			_damage *= 2f;
		}
		photonView.RPC("ReceiveDamage", PhotonTargets.All, _attackerID, (int)_damage, _isCritical);
	}

	/// <summary>
	/// Blood never drops below 0. Taking damage fills the rage: losing half the fighter's blood fills it.
	/// </summary>
	[RPC]
	void ReceiveDamage(int _attackerID, int _damage, bool _isCritical)
	{
		if (isDeath)
		{
			return;
		}
		lastAttackerID = _attackerID;
		PlayerBattleAbility _pba = playerController.playerBattleAbility;
		int _hp = _pba.HitPoint - _damage;
		if (_hp < 0)
		{
			_hp = 0;
		}
		gameManager.ChangePlayerAblityHP(_pba.PlayerID, _hp);
		float _dander = (float)_damage / maxHP * 2f;
		_pba.Dander += _dander;
		if (strokeController)
		{
			strokeController.dander += _dander;
		}
		BloodLabelController.mInstance.Show(-_damage, _isCritical, transform);
		ShowBlood();
	}

	/// <summary>
	/// _isFall: the fighter fell off the bottom of the map (PlayerController.OnEdgeEnter), so nobody killed it.
	/// The death is reported once: to GameManager's death event with the killer in a PvP battle, to FBManager
	/// in a dungeon, which shows it later through GameManager.SetPlayerDeath. A fighter dying in its own turn
	/// ends the turn.
	/// </summary>
	public void OnDeath(bool _isFall)
	{
		if (isDeath)
		{
			return;
		}
		isDeath = true;
		PlayerBattleAbility _pba = playerController.playerBattleAbility;
		gameManager.ChangePlayerAblityHP(_pba.PlayerID, 0);
		if (playerController.playerHeadShow)
		{
			playerController.playerHeadShow.SetCurretHPValue(0);
			playerController.playerHeadIconShow.SetCurretHPValue(0);
		}
		if (Manager.Player.IsFB)
		{
			Manager.FBManager.AddDeathPlayer(_pba.PlayerID);
		}
		else
		{
			gameManager.OnPlayerDeath(_isFall ? _pba.PlayerID : lastAttackerID, _pba.PlayerID);
			DeathShow();
		}
		if (photonView.isMine && GameManager.currentPlayerNum == playerController.myNum)
		{
			playerController.SetTurnOver();
		}
	}

	/// <summary>
	/// The dead fighter leaves the field: its figure, head bar, minimap mark and rage fire go, and blasts no
	/// longer reach it.
	/// </summary>
	public void DeathShow()
	{
		isDeath = true;
		playerAvartar.SetActive(false);
		collider.enabled = false;
		if (playerController.playerHeadShow)
		{
			playerController.playerHeadShow.HideByRate(0);
		}
		if (playerController.miniMap)
		{
			playerController.miniMap.Hide();
		}
		if (danderFire)
		{
			Destroy(danderFire);
		}
	}
	#endregion

	#region 技能
	/// <summary>
	/// 治疗: the value is the blood the skill gives back, never above the fighter's most.
	/// </summary>
	public void AddHPSkillClick(float _recover)
	{
		photonView.RPC("AddHitPoint", PhotonTargets.All, (int)_recover);
	}

	[RPC]
	void AddHitPoint(int _hp)
	{
		if (!isDeath)
		{
			AddHP(_hp);
		}
	}

	/// <summary>
	/// 群体治疗 reaches every living fighter of the group through GameManager.GroupHPAdd, on every client.
	/// </summary>
	void OnHPAdd(int _group, float _plus)
	{
		if (!isDeath && _group == group)
		{
			AddHP((int)_plus);
		}
	}

	/// <summary>
	/// The number shown is the blood really given back: a heal near the most shows what was missing.
	/// </summary>
	void AddHP(int _hp)
	{
		PlayerBattleAbility _pba = playerController.playerBattleAbility;
		int _before = _pba.HitPoint;
		gameManager.AddPlayerAblityHP(_pba, _hp);
		if (_pba.HitPoint > _before)
		{
			BloodLabelController.mInstance.Show(_pba.HitPoint - _before, false, transform);
		}
		ShowBlood();
	}

	/// <summary>
	/// 怒气 adds half a gauge of rage, so two of them fill it (the robots' skill list holds 15, 15 and then the
	/// big shot).
	/// </summary>
	public void AddDanderSkillClick()
	{
		photonView.RPC("AddDander", PhotonTargets.All);
	}

	[RPC]
	void AddDander()
	{
		playerController.playerBattleAbility.Dander += 0.5f;
		if (strokeController)
		{
			strokeController.dander += 0.5f;
		}
	}

	/// <summary>
	/// 隐身 lasts the rest of this round and the next: the own group sees the fighter at half strength, the
	/// other group not at all.
	/// </summary>
	public void HideSkillClick()
	{
		photonView.RPC("SetHide", PhotonTargets.All);
	}

	[RPC]
	void SetHide()
	{
		hideTime = 2;
		UpdateShow();
	}

	public void ShowLittleSkill(int _id)
	{
		photonView.RPC("LittleSkill", PhotonTargets.All, _id);
	}

	/// <summary>
	/// The skill's small icon goes over the fighter on every client; the owner's icons also make up its shot.
	/// </summary>
	[RPC]
	void LittleSkill(int _id)
	{
		SkillLittleShowController.mInstance.SetTarget(transform);
		SkillLittleShowController.mInstance.ShowSkill(_id);
	}

	public void SkillLittleClear()
	{
		SkillLittleShowController.mInstance.Clear();
	}

	/// <summary>
	/// 冰冻: the frozen fighter is skipped in the turn order until the next round begins.
	/// </summary>
	public void BeFrezzed()
	{
		if (PhotonNetwork.isMasterClient)
		{
			photonView.RPC("SetFrezzed", PhotonTargets.All);
		}
	}

	[RPC]
	void SetFrezzed()
	{
		gameManager.ChangePlayerAblityIsFrezzed(playerController.playerBattleAbility.PlayerID, true);
	}

	/// <summary>
	/// 致盲: until the next round begins the blinded player sees none of the other fighters.
	/// </summary>
	public void BeBlind()
	{
		if (PhotonNetwork.isMasterClient)
		{
			photonView.RPC("SetBlind", PhotonTargets.All);
		}
	}

	[RPC]
	void SetBlind()
	{
		if (photonView.isMine && !photonView.isSceneView)
		{
			isBlind = true;
			foreach (PlayerBattleAbility _pba in GameManager.playerBattleAbility)
			{
				if (_pba.synchronization != null)
				{
					_pba.synchronization.UpdateShow();
				}
			}
		}
	}

	/// <summary>
	/// A new round thaws the fighter, takes a round off its hiding and ends any blindness.
	/// </summary>
	void OnBigTurnChange(int _turn)
	{
		if (hideTime > 0)
		{
			hideTime--;
		}
		isBlind = false;
		PlayerBattleAbility _pba = playerController.playerBattleAbility;
		if (_pba != null && _pba.isFrezzed)
		{
			gameManager.ChangePlayerAblityIsFrezzed(_pba.PlayerID, false);
		}
		UpdateShow();
	}

	/// <summary>
	/// How this client sees the fighter: hidden ones at half (own group) or not at all, every other fighter
	/// not at all while the local player is blind.
	/// </summary>
	void UpdateShow()
	{
		if (isDeath || !playerAvartar)
		{
			return;
		}
		float _rate = 1f;
		if (hideTime > 0)
		{
			_rate = group == (int)PhotonNetwork.player.customProperties["group"] ? 0.5f : 0f;
		}
		if (isBlind && !(photonView.isMine && !photonView.isSceneView))
		{
			_rate = 0f;
		}
		if (_rate == shownRate)
		{
			return;
		}
		shownRate = _rate;
		playerAvartar.GetComponent<BoneAnimation>().mMeshColor.a = _rate;
		if (playerController.playerHeadShow)
		{
			playerController.playerHeadShow.HideByRate(_rate);
		}
		if (playerController.miniMap)
		{
			if (_rate == 0)
			{
				playerController.miniMap.Hide();
			}
			else
			{
				playerController.miniMap.Show();
			}
		}
	}

	/// <summary>
	/// 换位 (GameManager.ChangeByPOS, on every client): the fighter takes the other's place and facing. The
	/// view stays with the attacker.
	/// </summary>
	public void ChangePositin(Vector3 _position, Vector3 _euler, bool _isAttacker)
	{
		transform.position = _position;
		transform.eulerAngles = _euler;
		rigidbody.velocity = Vector3.zero;
		sentPosition = _position;
		if (_isAttacker)
		{
			TBDragOrbit.Player = gameObject;
		}
	}
	#endregion

	#region 怒气必杀
	/// <summary>
	/// The local player arms the big shot by pressing the full rage gauge in its own turn.
	/// </summary>
	void StrokeClick(GameObject go)
	{
		if (GameManager.currentPlayerNum == playerController.myNum && strokeController.dander >= 1 && !isBigDander)
		{
			StrokeFire(gameObject);
		}
	}

	/// <summary>
	/// Arms the big shot and lights the weapon's big charge effect on _go (the fighter); the others see the
	/// fire too. The next shot carries isBig.
	/// </summary>
	public void StrokeFire(GameObject _go)
	{
		isBigDander = true;
		if (danderFire)
		{
			Destroy(danderFire);
		}
		danderFire = AddEffect(effects.WeaponUrberChargeEffectUrl, _go.transform);
		PlaySound(effects.WeaponUrberChargeSoundUrl);
		photonView.RPC("ShowDanderFire", PhotonTargets.Others);
	}

	[RPC]
	void ShowDanderFire()
	{
		isBigDander = true;
		if (danderFire)
		{
			Destroy(danderFire);
		}
		danderFire = AddEffect(effects.WeaponUrberChargeEffectUrl, transform);
	}
	#endregion

	#region 蓄力和发射
	public void PlayerCharge()
	{
		photonView.RPC("Charge", PhotonTargets.All);
	}

	[RPC]
	void Charge()
	{
		if (chargeEffect)
		{
			Destroy(chargeEffect);
		}
		chargeEffect = AddEffect(effects.WeaponChargeEffectUrl, transform);
		PlaySound(effects.WeaponChargeSoundUrl);
	}

	/// <summary>
	/// The force ran back to 0 (PlayerController.CheckForce): the charge is let go without a shot.
	/// </summary>
	public void AutoRelease()
	{
		photonView.RPC("Release", PhotonTargets.All);
	}

	[RPC]
	void Release()
	{
		if (chargeEffect)
		{
			Destroy(chargeEffect);
		}
	}

	/// <summary>
	/// _info is the shot as PlayerController packs it (position, rotation, force, angel, Count, Multi, isBig,
	/// playerID, group, DamagePlus, BulletType, IsBomb); every client fires the same bullets from it.
	/// </summary>
	public void PlayerShoot(Hashtable _info)
	{
		photonView.RPC("Shoot", PhotonTargets.All, _info);
	}

	/// <summary>
	/// A big shot spends the rage.
	/// </summary>
	[RPC]
	void Shoot(Hashtable _info)
	{
		if (chargeEffect)
		{
			Destroy(chargeEffect);
		}
		bool _isBig = (bool)_info["isBig"];
		GameObject _release = AddEffect(_isBig ? effects.WeaponUrberChargeReleaseEffectUrl : effects.WeaponChargerReleaseEffectUrl, transform);
		if (_release)
		{
			Destroy(_release, 1);
		}
		PlaySound(_isBig ? effects.WeaponUrberChargeReleaseSoundUrl : effects.WeaponChargerReleaseSoundUrl);
		if (_isBig)
		{
			isBigDander = false;
			playerController.playerBattleAbility.Dander = 0;
			if (strokeController)
			{
				strokeController.dander = 0;
			}
			if (danderFire)
			{
				Destroy(danderFire);
			}
		}
		StartCoroutine(Fire(_info));
	}

	/// <summary>
	/// Fires Multi volleys half a second apart, each of Count bullets fanned out 3 degrees apart round the aim
	/// (3 bullets fly at -3, 0 and +3 degrees from it). Once the owner's bullets are all gone the turn is
	/// over; a bullet that leaves the map never bursts, so the turn ends 10 seconds after the shot at the
	/// latest. A bomb dropped in flight leaves the turn to the landing.
	/// </summary>
	IEnumerator Fire(Hashtable _info)
	{
		int _count = (int)_info["Count"];
		int _multi = (int)_info["Multi"];
		bool _isFirst = true;
		bullets.Clear();
		for (int m = 0; m < _multi; m++)
		{
			if (m > 0)
			{
				yield return new WaitForSeconds(0.5f);
			}
			for (int i = 0; i < _count; i++)
			{
				float _angle = (float)_info["angel"] + (i - (_count - 1) / 2f) * 3f;
				bullets.Add(InstantiateBullet(_info, _angle, _isFirst));
				_isFirst = false;
			}
		}

		if (photonView.isMine && !(bool)_info["IsBomb"])
		{
			float _endTime = Time.time + 10f;
			while (bullets.Exists(b => b != null) && Time.time < _endTime)
			{
				yield return 1;
			}
			playerController.SetTurnOver();
		}
	}

	/// <summary>
	/// The weapon's bullet prefab is named after its kind (iniInfo[1]): "WeaponAxe", "WeaponArrow", "WeaponCane",
	/// "WeaponThrown". It flies at 40 times the force, the speed BulletScript.GetForce works the robots' force
	/// out from. The camera follows the first bullet.
	/// </summary>
	GameObject InstantiateBullet(Hashtable _info, float _angle, bool _isFirst)
	{
		string _weaponType = (string)iniInfo[1];
		GameObject _go = Instantiate(Resources.Load("Weapon" + (WeaponType)int.Parse(_weaponType)), (Vector3)_info["position"], (Quaternion)_info["rotation"]) as GameObject;
		Hashtable _ht = new Hashtable();
		_ht.Add("WeaponType", _weaponType);
		_ht.Add("SpriteName", (string)iniInfo[4]);
		_ht.Add("Effects", effects);
		_ht.Add("IsBig", _info["isBig"]);
		_ht.Add("PlayerID", _info["playerID"]);
		_ht.Add("DamagePlus", _info["DamagePlus"]);
		_ht.Add("IsFirstBullet", _isFirst);
		_ht.Add("BulletType", _info["BulletType"]);
		_ht.Add("group", _info["group"]);
		_ht.Add("Script", this);
		_go.GetComponent<BulletScript>().SetBullet(_ht);

		float _speed = (float)_info["force"] * 40f;
		_go.rigidbody.velocity = new Vector3(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad), 0) * _speed;
		if (_isFirst)
		{
			TBDragOrbit.Weapon = _go;
		}
		return _go;
	}

	/// <summary>
	/// The first bullet of a shot tells how it went (BulletScript): the owner shows a hit on an enemy or on
	/// the own side to everyone; a shot that hit nobody shows nothing.
	/// </summary>
	public void ShowTextureTips(TextureType _tt)
	{
		if (photonView.isMine && _tt != TextureType.Null)
		{
			gameManager.SetTextureTips(_tt);
		}
	}
	#endregion

	#region 飞行
	/// <summary>
	/// The owner launched the fighter itself (飞行 or 自爆); the others follow it with the camera.
	/// </summary>
	public void PlayerFly()
	{
		photonView.RPC("Fly", PhotonTargets.Others);
	}

	[RPC]
	void Fly()
	{
		playerController.isFly = true;
		TBDragOrbit.Weapon = gameObject;
	}

	/// <summary>
	/// The flying fighter landed: the flight and the owner's turn are over.
	/// </summary>
	public void TellAllFlyOver()
	{
		photonView.RPC("FlyOver", PhotonTargets.All);
	}

	[RPC]
	void FlyOver()
	{
		playerController.isFly = false;
		playerAvartar.GetComponent<BoneAnimation>().Play(iniInfo[0] + "_" + iniInfo[1] + "_I");
		if (photonView.isMine)
		{
			playerController.SetTurnOver();
		}
	}

	/// <summary>
	/// A flight that met the map's edge is put back where it started.
	/// </summary>
	public void IsRepositionNow(Vector3 _position)
	{
		photonView.RPC("Reposition", PhotonTargets.All, _position);
	}

	[RPC]
	void Reposition(Vector3 _position)
	{
		transform.position = _position;
		rigidbody.velocity = Vector3.zero;
	}

	/// <summary>
	/// Plays a clip of the fighter's figure on every client; the fly pose is "sex_weapon_F". _wrapMode is the
	/// clip's wrap mode (8, ClampForever, holds the last frame), which the SmoothMoves stand-in does not keep.
	/// </summary>
	public void PlayOtherAnimation(string _name, byte _wrapMode)
	{
		photonView.RPC("OtherAnimation", PhotonTargets.All, _name, _wrapMode);
	}

	[RPC]
	void OtherAnimation(string _name, byte _wrapMode)
	{
		playerAvartar.GetComponent<BoneAnimation>().Play(_name);
	}
	#endregion

	/// <summary>
	/// The effect (under FX/Particals, as BulletScript loads them) on _parent; none for a weapon without it.
	/// </summary>
	GameObject AddEffect(string _url, Transform _parent)
	{
		if (string.IsNullOrEmpty(_url))
		{
			return null;
		}
		GameObject _go = Instantiate(Resources.Load("FX/Particals/" + _url, typeof(GameObject))) as GameObject;
		_go.transform.parent = _parent;
		_go.transform.localPosition = Vector3.zero;
		return _go;
	}

	void PlaySound(string _url)
	{
		if (audioSource && gameManager.isSoundOn && !string.IsNullOrEmpty(_url))
		{
			audioSource.PlayOneShot(Resources.Load("Sounds/" + _url, typeof(AudioClip)) as AudioClip);
		}
	}
}
