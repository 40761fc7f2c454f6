/*
 * Drives one player character in a turn-based Photon match. On the local owner it wires the screen
 * buttons, and on each turn change it refills mobility and shows the controls. FixedUpdate reads
 * the alpha of the terrain texture through raycasts to decide falling and walking. The force
 * button charges a back-and-forth slider, and on release a Hashtable of shot parameters goes out
 * through the Synchronization component. Scene-owned robots run AIControl and RobotShot instead.
 * Turn ownership is the static GameManager.currentPlayerNum compared with myNum, and most
 * per-player data comes from synchronization.iniInfo and the matched PlayerBattleAbility.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// photonView tells the local owner (isMine) apart from scene-owned robot objects (isSceneView),
/// and most methods branch on these two flags.
/// </summary>
public class PlayerController : Photon.MonoBehaviour
{
    /// <summary>
    /// Recomputed on every physics step while isCheckCanDown is set: true when the pixel under
    /// midTransform is transparent (alpha 0) or no terrain was hit (-1).
    /// </summary>
    public bool canDowmn = true;
    public delegate void MobilityHandler(float mob);
    /// <summary>
    /// Raised by the inGameMobility setter with the already clamped value.
    /// </summary>
    public event MobilityHandler onMobilityChange;
    /// <summary>
    /// Taken from the owner's "ID" custom property, or from PlayerBattleAbility.PlayerID for
    /// robots, and compared with GameManager.currentPlayerNum to tell whether it is this player's
    /// turn.
    /// </summary>
    public int myNum;
    public MoveState moveState = MoveState.stand;
    /// <summary>
    /// Probe points handed to CheckColor: mid for the ground underfoot, left and right for the next
    /// walking step.
    /// </summary>
    public Transform midTransform, leftTransform, rightTransform;
    public FaceState faceState = FaceState.right;
    /// <summary>
    /// Shared by CheckColor's two raycasts; only the latest hit is kept.
    /// </summary>
    private RaycastHit hit;
    /// <summary>
    /// 1 &lt;&lt; 14 equals 16384, a mask that lets raycasts see layer 14 alone.
    /// </summary>
    private int layerMask = 1 << 14;
    private GameObject screenLeftButton,screenRightButton;
    public bool isLeftPress, isRightPress;
    public float lastForce = 0;
	/// <summary>
	/// Copies the force slider value (0..1) while the button is held; read by the fly launch and
	/// normal shots.
	/// </summary>
	public float currentForce = 0;
	public GameObject forceButton;
	public GameObject currentForceSlider;
	public GameObject lastForceSlider;
	private UISlider ui_currentForceSlider;
	private UISlider ui_lastForceSlider;
	/// <summary>
	/// Sweep direction of the force slider: true while the value rises, false after it has reached
	/// 1.
	/// </summary>
	private bool slider_isRight = true;
	private bool isForceButtonClick = false;
	public Transform rightShootPosition = null;
	public Transform leftShootPosition = null;
    public Transform midShootPosition = null;//子弹发射点
    private bool leftRightHit = false;
    /// <summary>
    /// Cached CheckColor results; 0 or -1 mean open space and any other alpha means solid terrain.
    /// </summary>
    private float checkDownColor = 0, checkLeftColor = 0, checkRightColor = 0;
	private Synchronization synchronization = null;
	public GameObject gameManagerGO = null;
	private GameManager gameManager = null;
    /// <summary>
    /// Set when a skill 19 or 13 launch throws the player's own body; FixedUpdate and OnEdgeEnter
    /// handle ground and edge contact differently while it is true.
    /// </summary>
    public bool isFly = false;
    private GameObject go_DragIncircle;
    private DragInCircle script_DragIncircle;
    /// <summary>
    /// Starts at 100 and is reset to MaxInGameMobility at the start of each of this player's turns.
    /// </summary>
    private float _inGameMobility = 100f;
    private UIFilledSprite uiFilledSprite_InGameMobility = null;
    private UILabel uiLabel_InGameMobility = null;
    public PlayerHeadShow playerHeadShow;
    public PlayerHeadIconShow playerHeadIconShow;

    public bool isBomb = false;//判断是否为炸弹
    private GameObject button_Pass;//轮开始跳过按钮
    private GameObject countDown;//倒计时
    /// <summary>
    /// Number of shard shots left after a self-bomb launch.
    /// </summary>
    private int _bombTime = 3;//破片炸弹的时间
    public MiniMap miniMap;//小地图
    public PlayerBattleAbility playerBattleAbility = null;
    public bool isAuto = false;
    public int[] robotSkill = new int[10];
    /// <summary>
    /// Set in AIControl on a fresh turn; RobotShot uses the sign of distanceX to choose which side
    /// to aim at.
    /// </summary>
    public Vector3 targetPosition;//目标位置
    public float distanceX;//x轴偏移量
    RobotSkillController robotSkillController;//机器人技能
    public bool isCheckCanDown;
    /// <summary>
    /// Recorded at launch so that OnEdgeEnter can ask for the player to be put back there if a
    /// flight hits an edge.
    /// </summary>
    private Vector3 beforeFlyPosition;
    /// <summary>
    /// Set by OnEdgeEnter and cleared by OnEdgeExit; FixedUpdate refuses to move further toward the
    /// edge it holds.
    /// </summary>
    private EdgeType currentEdgeType = EdgeType.none;
    /// <summary>
    /// Deducted once per physics step of walking, so at 0.1 a full 100 points last 1000 steps.
    /// </summary>
    public float mobilityReduce = 0.1f;//行动力快速减少的系数
    public float moveSpeed = 1.0f;

    //进入游戏后的行动力区间
    public float inGameMobility
    {
        // Reads the stored value; the setter below also pushes the change to the UI and to
        // listeners.
        get 
        { 
            return _inGameMobility; 
        }
        set
        {
            // Negative results clamp to 0 (for example 0.05 - 0.1 gives 0), but there is no upper
            // clamp.
            _inGameMobility = value;

            if (_inGameMobility < 0)
            {
                _inGameMobility = 0;
            }

            // The label and sprite exist only on the local human owner. For 57.6 out of 100 this
            // shows "58/100" and a fill of 0.576, and it needs playerBattleAbility to be set
            // already.
            if (uiLabel_InGameMobility!=null)
            {
                uiLabel_InGameMobility.text = System.Math.Round(_inGameMobility,0)+"/"+playerBattleAbility.MaxInGameMobility;
                uiFilledSprite_InGameMobility.fillAmount = _inGameMobility/playerBattleAbility.MaxInGameMobility;   
            }
            
            if (onMobilityChange != null)
            {
                onMobilityChange (_inGameMobility);
            }
        }
    }

    //剩余炸弹威力的次数
    private int bombTime
    {
        // Setting zero or less stores 0 and hides the fire button, so bomb mode cannot fire again.
        get { return _bombTime; }
        set
        {
            if (value <= 0)
            {
                _bombTime = 0;
                FireButtonController.Hide();
            }
            else
            {
				_bombTime = value;
            }
        }
    }
    
    private int _flyRequreTime = 0;
    
    /// <summary>
    /// Negative values are stored as 0; a fly launch sets this to 2.
    /// </summary>
    public int flyRequreTime
    {
        get { return _flyRequreTime; }
        set
        {
            if (value < 0)
            {
                _flyRequreTime = 0;
            }
            else
            {
                _flyRequreTime = value;
            }
        }
    }

    /// <summary>
    /// Only the local human owner binds DragInCircle to follow this transform and caches the
    /// mobility widgets. Every instance, robots included, subscribes to OnNumberChange, which
    /// OnDestroy removes. The Synchronization component is fetched here, before Start and
    /// GetPlayerBattleAblity read it.
    /// </summary>
    private void Awake()
    {
        if (photonView.isMine && (!photonView.isSceneView))
        {
            go_DragIncircle = GameObject.Find("DragInCircle");
            if (go_DragIncircle)
            {
                script_DragIncircle = go_DragIncircle.GetComponent<DragInCircle>();
                script_DragIncircle.followTransfrom = this.transform;
            }
            uiLabel_InGameMobility = GameObject.Find("Label_InGameMobility").GetComponent<UILabel>();
            uiFilledSprite_InGameMobility = GameObject.Find("Sprite_InGameMobility").GetComponent<UIFilledSprite>();
        }
        gameManagerGO = GameObject.Find("GameManager");
        if (gameManagerGO)
        {
            gameManager = gameManagerGO.GetComponent<GameManager>();
            gameManagerGO.GetComponent<GameManager>().OnNumberChange += new GameManager.EventHandler(OnNumberChange);
        }
        //获取同步脚本对象
        synchronization = this.gameObject.GetComponent<Synchronization>();
    }

    /// <summary>
    /// Runs as a coroutine so it can wait for the matching PlayerBattleAbility. The local owner
    /// first finds its UI objects and hooks their press and click handlers. The head display and
    /// minimap are set up only after the loop below finds the ability entry.
    /// </summary>
    IEnumerator Start()
    {
        if (photonView.isMine && (!photonView.isSceneView))
        {
                screenLeftButton        = GameObject.Find("ScreenLeftButton");
                screenRightButton       = GameObject.Find("ScreenRightButton");
                forceButton             = GameObject.Find("ForceButton");
                currentForceSlider      = GameObject.Find("CurrentForceSlider");
                lastForceSlider         = GameObject.Find("LastForceSlider");
                button_Pass             = GameObject.Find("Button_Pass");
                countDown               = GameObject.Find("Countdown");
                
                if (currentForceSlider)
                {
                    ui_currentForceSlider = currentForceSlider.GetComponent<UISlider>();
                }
                
                if (lastForceSlider)
                {
                    ui_lastForceSlider = lastForceSlider.GetComponent<UISlider>();
                }
                
                if(forceButton)
                {
                    UIEventListener.Get (forceButton).onPress += ForceButtonPress;
                }
                
                if (screenLeftButton)
                {
                    UIEventListener.Get (screenLeftButton).onPress += this.ScreenLeftButtonPress;
                }
                
                if(screenRightButton)
                {
                    UIEventListener.Get (screenRightButton).onPress += this.ScreenRightButtonPress;
                }
               
               if (button_Pass)
               {
                   UIEventListener.Get(button_Pass).onClick += this.ButtonPassPress;
               }

               if (countDown)
               {
                   countDown.GetComponent<CountDown>().onCountOver += this.OnCountOver; 
               }
        }

        // Scene-view objects are robots: their number comes from a playerBattleAbility that must
        // already be assigned, and they get a RobotSkillController for AIControl.
        if (photonView.isSceneView)
        {
            myNum = playerBattleAbility.PlayerID;
            isAuto = true;
            robotSkillController = gameObject.AddComponent<RobotSkillController>();
        }
        else
        {
            myNum = (int)photonView.owner.customProperties["ID"];
        }

        gameObject.name = "Player_" + myNum;
        
        // yield return 1 waits one frame, so the first lookup runs a frame after Start even when
        // the entry already exists.
        while (playerBattleAbility == null)
        {
            yield return 1;
            GetPlayerBattleAblity(myNum);
        }
        
        SetPlayerHeadShow();
        // Minimap marker kind 0 is for players in the local player's group, 1 for the other group.
        if (playerBattleAbility.Group == (int)PhotonNetwork.player.customProperties["group"])
        {
            miniMap = MiniMapManager.mInstance.AddMiniMap(transform, 0, true);
        }
        else
        {
            miniMap = MiniMapManager.mInstance.AddMiniMap(transform, 1, true);
        }
    }

    /// <summary>
    /// Matches on myNum rather than the argument. The loop has no break, so a later entry with the
    /// same PlayerID replaces an earlier one. Group, transform and synchronization are linked into
    /// the shared ability entry, and human players also copy IsDoubleTime from iniInfo[11].
    /// </summary>
    private void GetPlayerBattleAblity(int _ID)
    {
        foreach (PlayerBattleAbility _pba in GameManager.playerBattleAbility)
        {
            if (myNum == _pba.PlayerID)
            {
                playerBattleAbility = _pba;
                playerBattleAbility.Group = (int)photonView.owner.customProperties["group"];
                playerBattleAbility._transform = transform;
                playerBattleAbility.synchronization = synchronization;//把synchronization传递过去
                if (!photonView.isSceneView)
                {
                    playerBattleAbility.IsDoubleTime = (bool)synchronization.iniInfo[11];
                }    
            }
        }
    }

    /// <summary>
    /// Pushes max HP and group into synchronization and fills nickname, level and experience from
    /// iniInfo slots 6, 7 and 10. Robots pass null for the three extra strings and the info array.
    /// </summary>
    private void SetPlayerHeadShow()
    {
        synchronization.maxHP = playerBattleAbility.MaxHitPoint;
        synchronization.group = playerBattleAbility.Group;
        bool isMyGroup = false;
        if (playerBattleAbility.Group == (int)PhotonNetwork.player.customProperties["group"])
        {
            isMyGroup = true;
        }
        
        playerBattleAbility.NeckName = (string)synchronization.iniInfo[6];
        playerBattleAbility.UserLevel = (int)synchronization.iniInfo[7];
        // A PlayerID of zero or below gets 0 experience instead of reading iniInfo[10].
        if (playerBattleAbility.PlayerID > 0)
        {
            playerBattleAbility.Exp = (int)synchronization.iniInfo[10];
        }
        else
        {
            playerBattleAbility.Exp = 0;
        }

        if (!photonView.isSceneView)
        {

            playerHeadShow = PlayerHeadShowController.mInstance.InitialPlayerShow((string)synchronization.iniInfo[6], synchronization.maxHP, (int)synchronization.iniInfo[7], this.transform, isMyGroup, (string)synchronization.iniInfo[12], (string)synchronization.iniInfo[13], (string)synchronization.iniInfo[14], synchronization.iniInfo);
        }
        else
        {
            playerHeadShow = PlayerHeadShowController.mInstance.InitialPlayerShow((string)synchronization.iniInfo[6], synchronization.maxHP, (int)synchronization.iniInfo[7], this.transform, isMyGroup, null, null, null, null);
        }
        
        playerHeadIconShow = PlayerHeadIconShowController.mInstance.IniInitialPlayerIconShow(playerBattleAbility.Group, (string)synchronization.iniInfo[8], synchronization.maxHP, isMyGroup);
        playerHeadIconShow.gameObject.name = "PlayerHeadIconShow_" + playerBattleAbility.PlayerID;
       
    }

    /// <summary>
    /// Every player instance receives each turn change. A false _isLeave clears the small-skill
    /// state. The instance whose myNum equals currentPlayerNum then becomes active, and all the
    /// others stop ground checking.
    /// </summary>
    void OnNumberChange(bool _isLeave)
    {
        if (!_isLeave)
        {
            synchronization.SkillLittleClear();
        }

        if (photonView.isMine && (!photonView.isSceneView))
        {
            if (myNum == GameManager.currentPlayerNum)
            {
                // The default "false" never equals "True", so vibration happens only after the
                // preference has been stored as "True".
                if(PlayerPrefs.GetString("IsShake", "false") == "True")
                {
                    Handheld.Vibrate();
                }
                
                if (synchronization.audioSource && gameManager.isSoundOn)
                {
                    AudioClip ac = Resources.Load("Sounds/S_Action", typeof(AudioClip)) as AudioClip;
                    synchronization.audioSource.clip = ac;
                    synchronization.audioSource.Play();
                }

                // During the first tutorial step the controls stay hidden; otherwise they are
                // shown.
                if (PlayerInfo.isTutorials&&(PlayerPrefs.GetInt("TutorialsIndex",0)==0))
                {
                }
                else { ShowControllUI(true); }

                // Each new turn restarts the charge at zero and refills mobility to the maximum.
                ui_currentForceSlider.sliderValue = 0;
                inGameMobility = playerBattleAbility.MaxInGameMobility;
                TextureTipController.Show(TextureType.YourTurn, 1, 1);
            }
        }
        
        if (myNum == GameManager.currentPlayerNum)
        {
            // Turns on ground and movement checks in FixedUpdate for the active player only.
            isCheckCanDown=true;

            if (PlayerInfo.isTutorials && Application.loadedLevelName == "Tutorials" && (TutorialsGameController.mySelf.Cindex - 1) == 0)
            {
            }
            else { TBDragOrbit.Player = this.gameObject; }

            
            if (PlayerPointerController.mInstance)
            {
                // The turn pointer appears only when synchronization.hideTime is 0; otherwise it
                // is hidden.
                if (synchronization.hideTime == 0)
                {
                    PlayerPointerController.mInstance.ShowPointer(this.transform);
                }
                else
                {
                    PlayerPointerController.mInstance.HidePointer();
                }
            }

			// Only a robot owned by this client starts the AI, so it runs on one machine.
			if (isAuto && photonView.isMine)
			{
                StartCoroutine(this.AIControl(_isLeave));
			}
        }
        else
        {
            isCheckCanDown=false;
        }
    }


    /// <summary>
    /// Maps iniInfo[1] of "1", "2", "3" or "4" to skill ID 18, 20, 21 or 22; any other value gives
    /// 0, which SkillClick(int) then looks up like any other ID.
    /// </summary>
    public int GetBigNum()
    {
        int _bignum = 0;
        if ((string)synchronization.iniInfo[1] == "1")
        {
            _bignum = 18;
        }
        else if ((string)synchronization.iniInfo[1] == "2")
        {
            _bignum = 20;
        }
        else if ((string)synchronization.iniInfo[1] == "3")
        {
            _bignum = 21;
        }
        else if ((string)synchronization.iniInfo[1] == "4")
        {
            _bignum = 22;
        }
        return _bignum;
    }

    /// <summary>
    /// On a fresh turn the robot aims at the shot position for its group, faces it and clicks
    /// skills with 0.5 to 1 second pauses. It then charges unless bombing and fires after 2 to 5
    /// seconds. When _isLeave is true it skips aiming and skills, so _bignum stays 0 and
    /// targetPosition and distanceX keep their earlier values.
    /// </summary>
    IEnumerator AIControl(bool _isLeave)
    {
        int _bignum = 0;
        if (!_isLeave)
        {        
            targetPosition = GameManager.mInstance.GetShotPosition(playerBattleAbility.Group);//目标位置为站在这个位置的攻击范围里面的人
            distanceX = targetPosition.x - transform.position.x;
            if (distanceX > 0)
            {
                FaceToward(FaceState.right);
            }
            else
            {
                FaceToward(FaceState.left);
            }
                
            // A Dander value of 1 plus a roll above 0.2 (about 80% of the time) picks the skill
            // from GetBigNum. Otherwise the controller's list is played, with -1 entries standing
            // for that same skill.
            if ((playerBattleAbility.Dander == 1) && (Random.Range(0f, 1f)> 0.2f))
            {
                yield return new WaitForSeconds(Random.Range(0.5f, 1f));
                _bignum = GetBigNum();

                SkillClick(_bignum);
            }
            else if(robotSkillController)
            {
                List<int> _sl = robotSkillController.GetSkillList(playerBattleAbility);
                foreach (int _s in _sl)
                {
                    yield return new WaitForSeconds(Random.Range(0.5f, 1f));
                    if (_s == -1)
                    {
                        _bignum = GetBigNum();

                        SkillClick(_bignum);
                    }
                    else
                    {
                        SkillClick(_s);
                    }
                }
            }
            yield return new WaitForSeconds(Random.Range(0.5f, 3f));//停顿一下
        }

        if (!isBomb)
        {
            synchronization.PlayerCharge();
            // The fire effect is played only when one of GetBigNum's four skill IDs was clicked
            // this turn.
            if (_bignum == 18 || _bignum == 20 || _bignum == 21 || _bignum == 22)
            {//火焰
                synchronization.StrokeFire(gameObject);
            }
        }

        // Mixing an int and a float picks the float overload, so the wait is anywhere from 2 to 5
        // seconds.
        yield return new WaitForSeconds(Random.Range(2, 5f));
        RobotShot();
    }

    private void RobotShot()
    {
        // The int overload excludes its maximum, giving 50 to 64 degrees. For 55 the right side
        // becomes 90 - 55 = 35 and the left side 90 + 55 = 145.
        float _shotAngle = 45 + Random.Range(5, 20);
        if (distanceX > 0)
        {
            _shotAngle = 90 - _shotAngle;
        }
        else
        {
            _shotAngle = 90 + _shotAngle;
        }
        // The force always comes from rightShootPosition, whichever way the robot faces.
        float _shotForce = BulletScript.GetForce(_shotAngle, targetPosition, rightShootPosition.position);
        if (Mathf.Abs(_shotForce) > 1)
        {
            // A magnitude above 1 is replaced by its sine as radians, which stays within -1..1;
            // for example 2 becomes about 0.909.
            _shotForce = Mathf.Sin(_shotForce)*1f;
        }
        
        Hashtable information = new Hashtable();
        information.Add("position", rightShootPosition.position);
        information.Add("rotation", rightShootPosition.rotation);//子弹需要发射点的旋转信息
        // A ±9% random factor keeps robot shots from landing on the same spot every time.
        float ranNum = Random.Range(0.91f, 1.09f);//浮动的范围
        information.Add("force", _shotForce * ranNum);
        // The angle stored is BulletScript.static_Angle, not the local _shotAngle.
        information.Add("angel", BulletScript.static_Angle);//子弹发射角度
		information.Add("Count", SkillLittleShowController.mInstance.total_count);//子弹需要发射的次数
		information.Add("Multi", SkillLittleShowController.mInstance.total_multi);//子弹需要发射的威力倍数
        information.Add("isBig", synchronization.isBigDander);//子弹是否为必杀
        information.Add("playerID", playerBattleAbility.PlayerID);//玩家的ID号
        information.Add("group", playerBattleAbility.Group);//玩家的小组信息
        information.Add("DamagePlus", SkillLittleShowController.mInstance.total_damagePlus);//子弹需要发射的伤害增量
        information.Add("BulletType", SkillLittleShowController.mInstance.bullet_ID);//子弹需要发射的类型
        information.Add("IsBomb", isBomb);
        information.Add("IsRobot", true);

        // Robot and normal shots count toward shootTime; bomb shard shots do not.
        synchronization.shootTime++;
        this.PlayerShoot(information);

        ChangeDelay(SkillLittleShowController.mInstance.total_delay);
        synchronization.SkillLittleClear();
    }

    /// <summary>
    /// The pass button and the countdown both end the turn only for the player whose turn it is.
    /// </summary>
    private void ButtonPassPress(GameObject go)
    {
        if (myNum == GameManager.currentPlayerNum)
        {
            this.SetTurnOver();
        }
    }

    private void OnCountOver()
    {
        if (myNum == GameManager.currentPlayerNum)
        {
            this.SetTurnOver();
        }
    }

    /// <summary>
    /// Showing also resets the slider direction so the next charge rises first. Hiding during the
    /// first tutorial step restarts the tutorial UI coroutine.
    /// </summary>
    private void ShowControllUI(bool _isShow)
    {
        if (_isShow)
        {
            ControllPanelController.Show();
            LeftMoveController.Show();
            RightMoveController.Show();
            FireButtonController.Show();
            TimeAndPassController.mInstance.Show();
            slider_isRight = true;
        }
        else
        { 
            ControllPanelController.Hide();
            FireButtonController.Hide();
            LeftMoveController.Hide();
            RightMoveController.Hide();
            TimeAndPassController.mInstance.Hide();

            if (PlayerInfo.isTutorials && (PlayerPrefs.GetInt("TutorialsIndex", 0) == 0))
            {
                StartCoroutine( TutorialsGameController.mySelf.ShowUI() );
            }

            

        }
    }

    /// <summary>
    /// A press starts charging (CheckForce then sweeps the slider), and a release fires. The
    /// branches are tried in order: a body launch for skills 19 and 13, then a bomb shard, then a
    /// normal shot by facing. Nothing happens unless it is this player's turn.
    /// </summary>
    private void ForceButtonPress(GameObject go, bool isPressed)
    {
        isForceButtonClick = isPressed;
        if (!isPressed && myNum == GameManager.currentPlayerNum)
        {
            // In the first tutorial step the button's collider is disabled and the tutorial is
            // reset after the release.
            if (PlayerPrefs.GetInt("TutorialsIndex", 0) == 0 && PlayerInfo.isTutorials)
            {
                go.GetComponent<BoxCollider>().enabled = false;
                TutorialsGameController.mySelf.Reset();
            }
            // The body is lifted 0.3 to clear the ground, then given the drag-angle unit vector ×
            // 25 × currentForce as velocity; at 45 degrees and force 0.8 that is about (14.1,
            // 14.1, 0).
            if (SkillLittleShowController.mInstance.bullet_ID == 19 || SkillLittleShowController.mInstance.bullet_ID == 13)
            {//飞行技能和自爆技能始终都是站着的姿势射出去的
					
                TBDragOrbit.Weapon = this.gameObject;
                beforeFlyPosition = transform.position;
                transform.position += new Vector3(0f, 0.3f, 0f);
                isFly = true;

                Vector3 force = Vector3.zero;
                force = new Vector3(Mathf.Cos(script_DragIncircle.AngleDegrees * Mathf.PI / 180), Mathf.Sin(script_DragIncircle.AngleDegrees * Mathf.PI / 180), 0f);
                rigidbody.velocity = new Vector3(force.x * 25 * currentForce, force.y * 25 * currentForce, force.z);//让玩家往外射
					
                // The animation name joins iniInfo[0] and iniInfo[1] with the suffix "_F".
                synchronization.PlayOtherAnimation(synchronization.iniInfo[0] + "_" + synchronization.iniInfo[1] + "_F",(byte)8);
                synchronization.PlayerFly();

                flyRequreTime = 2;
            }
            else if (isBomb && bombTime >= 1)
            {//破片效果的时候就发射
                // Reached when isBomb is set, shards remain and the first branch's bullet_ID test
                // fails. Each release spends one shard, fired from the centre point with a fixed
                // force of 0.05.
                bombTime--;
//将这三个参数做成OBJ的记录属性，发射子弹的时候将所有的OBJ属性打包传递到外部
                Hashtable information = new Hashtable();
                information.Add("position", midShootPosition.position);//从中心点往下射
                information.Add("rotation", rightShootPosition.rotation);//子弹需要发射点的旋转信息
                information.Add("force", 0.05f);
                information.Add("angel", script_DragIncircle.AngleDegrees);//子弹发射角度
			    information.Add("Count", SkillLittleShowController.mInstance.total_count);//子弹需要发射的次数
			    information.Add("Multi", SkillLittleShowController.mInstance.total_multi);//子弹需要发射的威力倍数
                information.Add("isBig", synchronization.isBigDander);//子弹是否为必杀
                information.Add("playerID", (int)PhotonNetwork.player.customProperties["ID"]);//玩家的ID号
                information.Add("group", (int)PhotonNetwork.player.customProperties["group"]);//玩家的小组信息
                information.Add("DamagePlus", SkillLittleShowController.mInstance.total_damagePlus);//子弹需要发射的伤害增量
                information.Add("BulletType", SkillLittleShowController.mInstance.bullet_ID);//子弹需要发射的类型
                information.Add("IsBomb", isBomb);

                this.PlayerShoot(information);
                if (bombTime <= 0)
                {
                    FireButtonController.Hide();
                }
            }
            else if (faceState == FaceState.right && !isBomb)//如果不是在破片炸弹的情形下就采取正常的发射方式
            {//玩家向右边射
                // Normal shots use the charged currentForce and the drag angle from the shoot
                // point on the facing side.
                Hashtable information = new Hashtable();
                information.Add("position", rightShootPosition.position);
                information.Add("rotation", rightShootPosition.rotation);//子弹需要发射点的旋转信息
                information.Add("force", currentForce);
                information.Add("angel", script_DragIncircle.AngleDegrees);//子弹发射角度
			    information.Add("Count", SkillLittleShowController.mInstance.total_count);//子弹需要发射的次数
			    information.Add("Multi", SkillLittleShowController.mInstance.total_multi);//子弹需要发射的威力倍数
                information.Add("isBig", synchronization.isBigDander);//子弹是否为必杀
                information.Add("playerID", (int)PhotonNetwork.player.customProperties["ID"]);//玩家的ID号
                information.Add("group", (int)PhotonNetwork.player.customProperties["group"]);//玩家的小组信息
                information.Add("DamagePlus", SkillLittleShowController.mInstance.total_damagePlus);//子弹需要发射的伤害增量
                information.Add("BulletType", SkillLittleShowController.mInstance.bullet_ID);//子弹需要发射的类型
                information.Add("IsBomb", isBomb);

                synchronization.shootTime++;
                this.PlayerShoot(information);
            }
            else if (faceState == FaceState.left && !isBomb)
            {//玩家向左边射击
                // The position comes from the left point, while the rotation still comes from
                // rightShootPosition.
                Hashtable information = new Hashtable();
                information.Add("position", leftShootPosition.position);
                information.Add("rotation", rightShootPosition.rotation);//子弹需要发射点的旋转信息
                information.Add("force", currentForce);
                information.Add("angel", script_DragIncircle.AngleDegrees);//子弹发射角度
			    information.Add("Count", SkillLittleShowController.mInstance.total_count);//子弹需要发射的次数
			    information.Add("Multi", SkillLittleShowController.mInstance.total_multi);//子弹需要发射的威力倍数
                information.Add("isBig", synchronization.isBigDander);//子弹是否为必杀
                information.Add("playerID", (int)PhotonNetwork.player.customProperties["ID"]);//玩家的ID号
                information.Add("group", (int)PhotonNetwork.player.customProperties["group"]);//玩家的小组信息
                information.Add("DamagePlus", SkillLittleShowController.mInstance.total_damagePlus);//子弹需要发射的伤害增量
                information.Add("BulletType", SkillLittleShowController.mInstance.bullet_ID);//子弹需要发射的类型
                information.Add("IsBomb", isBomb);

                synchronization.shootTime++;
                this.PlayerShoot(information);
            }

            // Every release records the current charge on the last-force slider as a reference for
            // the next turn.
            ui_lastForceSlider.sliderValue = ui_currentForceSlider.sliderValue;
            ControllPanelController.Hide();
            // After a skill 13 launch, bomb mode starts with three shards.
            if (SkillLittleShowController.mInstance.bullet_ID == 13)
            {
                isBomb = true;
                bombTime = 3;
            }
			// The fire button stays visible only in bomb mode, so the remaining shards can still
			// be fired.
			if (!isBomb)
			{//只有在不是破片炸弹效果的情形下隐藏发射按钮
				FireButtonController.Hide();
			}

            // The aim angle is saved as angle_last for later turns.
            DragInCircle.mInstance.angle_last = DragInCircle.mInstance.AngleDegrees;
			
            //冻结时间,在技能炸弹效果的情形下将技能种类清空一遍(这是自爆的情形)
			ChangeDelay(SkillLittleShowController.mInstance.total_delay);
            // The skill delay is added to this player's Delay before the skill state is cleared,
            // because clearing would lose total_delay.
            synchronization.SkillLittleClear();
            
           
        }
        else if (isPressed && myNum == GameManager.currentPlayerNum)
        {//如果为按下开始蓄力
            // A press outside bomb mode plays the charge animation. The pass timer and move
            // buttons are hidden so the player cannot walk or pass while charging.
            if (!isBomb)
            {
                synchronization.PlayerCharge();
            }

            TimeAndPassController.mInstance.Hide();
            
            LeftMoveController.Hide();
            RightMoveController.Hide();
        }
    }

    /// <summary>
    /// 改变角色（冷冻等）时间
    /// </summary>
    /// <param name="_delay">变化的幅度</param>
    private void ChangeDelay(int _delay)
    {
        // Adds the change to the current value and hands GameManager the absolute result; for
        // example a Delay of 100 with _delay 20 sends 120.
        int delay = playerBattleAbility.Delay;
        delay += _delay;
        gameManager.ChangePlayerAblityDelay(playerBattleAbility.PlayerID, delay);
    }

	private void PlayerShoot(Hashtable _info)
	{
		// The shot is forwarded only when a Synchronization component was found.
		if (synchronization)
		{
			synchronization.PlayerShoot(_info);
		}
	}

    /// <summary>
    /// 停止控制
    /// </summary>
    public void SetTurnOver()
    {
        // Acts only when GameManager exists, this client owns the object and it is still this
        // player's turn. Humans lose their controls, and the turn hand-off starts as a coroutine.
        if (gameManager && photonView.isMine && GameManager.currentPlayerNum == myNum)
        {
            if (!photonView.isSceneView)
            {
                ShowControllUI(false);
            }
            StartCoroutine(TurnOver());


            if (synchronization.isBigDander && !photonView.isSceneView)
            {
                synchronization.isBigDander = false;//炸弹为必杀的时候告诉synchronization强制取消之，不然会影响下一轮的操作
                // The stroke dander is also zeroed and any dander fire object destroyed, together
                // with clearing the big-shot flag.
                synchronization.strokeController.dander = 0;
            
				if (synchronization.danderFire)
				{
					Destroy(synchronization.danderFire);
				}
            }
        }
    }

    IEnumerator TurnOver()//返回时间延迟，以便于小人跳出镜头
    {
        // Clearing currentPlayerNum first stops the turn checks here and in FixedUpdate, the pass
        // button and the countdown for any player whose myNum is not 0 during the 1.2 second wait.
        // This keeps a second hand-off from starting.
        GameManager.currentPlayerNum = 0;
        yield return new WaitForSeconds(1.2f);
        gameManager.TurnOver(myNum);
    }

    private void ScreenLeftButtonPress(GameObject go, bool isPressed)
    {
        // The held flag is cleared on release, and CheckMoveState reads it on every physics step.
        // A press also turns the avatar and mirrors the drag angle.
        isLeftPress = isPressed;

        if (isPressed)
        {
            faceState = FaceState.left;
            FaceToward(faceState);//向左倒
            script_DragIncircle.RevertAngle(true);
        }
    }

    private void MoveLeft()
    {
        // Sets exactly one direction flag, so CheckMoveState sees a single direction.
        isLeftPress = true;
        isRightPress = false;
        faceState = FaceState.left;
        FaceToward(faceState);//向左倒
    }

    private void ScreenRightButtonPress(GameObject go, bool isPressed)
    {
        isRightPress = isPressed;
        if (isPressed)
        {
            faceState = FaceState.right;
            FaceToward(faceState);//向右倒
            script_DragIncircle.RevertAngle(false);
        }
    }

    private void MoveRight()
    {
        isLeftPress = false;
        isRightPress = true;
        faceState = FaceState.right;
        FaceToward(faceState);//向右倒
    }

    /// <summary>
    /// Only the avatar's Y rotation changes (180 for left, 0 for right); X and Z are kept.
    /// </summary>
    private void FaceToward(FaceState _faceState)
    {
        if (_faceState == FaceState.left)
        {//头像向左边转，这样移动的时候更加真实一点
            synchronization.playerAvartar.transform.localEulerAngles = new Vector3(synchronization.playerAvartar.transform.localEulerAngles.x, 180, synchronization.playerAvartar.transform.localEulerAngles.z);
        }
        else if (_faceState == FaceState.right)
        {//头像向左右转，这样移动的时候更加真实一点
            synchronization.playerAvartar.transform.localEulerAngles = new Vector3(synchronization.playerAvartar.transform.localEulerAngles.x, 0, synchronization.playerAvartar.transform.localEulerAngles.z);
        }
    }

    private void CheckMoveState()
    {
        // Holding both buttons cancels out to standing. One button moves only with mobility left
        // and an open probe point on that side (alpha 0 or -1).
        if (isLeftPress && isRightPress)
        {
            moveState = MoveState.stand;
        }
        else if (isLeftPress && inGameMobility > 0)
        {
            checkLeftColor = CheckColor(leftTransform.position);
            if (checkLeftColor == 0 || checkLeftColor == -1)
            {
                moveState = MoveState.left;
            }
            else
            {
                moveState = MoveState.stand;
            }

        }
        else if (isRightPress && inGameMobility > 0)
        {
            checkRightColor = CheckColor(rightTransform.position);
            if (checkRightColor == 0 || checkRightColor == -1)
            {
                moveState = MoveState.right;
            }
            else
            {
                moveState = MoveState.stand;
            }
           
        }
        else
        {
            moveState = MoveState.stand;
        }
    }

    void FixedUpdate()
    {
        // Only the active player's instance (isCheckCanDown) on its owning client runs ground and
        // movement logic.
        if (isCheckCanDown && photonView.isMine)
        {
            checkDownColor = CheckColor(midTransform.position);
            if (checkDownColor == 0 || checkDownColor == -1)
            {
                canDowmn = true;
            }
            else
            {
                canDowmn = false;
            }

            // Open space underfoot turns gravity on. Solid ground while not flying stops the body
            // and starts lifting it out of the terrain.
            if (canDowmn && photonView.isMine)
            {
                rigidbody.useGravity = true;
            }
            else if (!canDowmn && !isFly)
            {//纠正固定方向的飞行轨迹
                rigidbody.useGravity = false;
                rigidbody.velocity = new Vector3(0.0f, 0, 0);
                StartCoroutine(CheckReposition());
            }
            else if (!canDowmn)//自爆炸弹飘着的效果
            {
                // Solid ground while isFly is set ends the flight: bomb mode is cleared, the fire
                // button is hidden and the other clients are told. A new CheckReposition coroutine
                // starts on each such step.
                isBomb = false;
                FireButtonController.Hide();
                synchronization.TellAllFlyOver();
                StartCoroutine(CheckReposition());
            }

            if (myNum == GameManager.currentPlayerNum)
            {
                CheckMoveState();

                // Walking is skipped while TBDragOrbit.isCamera is set.
                if (!TBDragOrbit.isCamera)
                {
                    switch (moveState)
                    {
                        case MoveState.left:
                            if (currentEdgeType != EdgeType.left)
                            {
                                // With solid ground underfoot the step also rises by
                                // fixedDeltaTime, so slopes can be climbed; at 0.02 and moveSpeed
                                // 1 that is 0.02 sideways and 0.02 up.
                                if (checkDownColor != 0 && checkDownColor != -1)
                                {
                                    transform.Translate(-Time.fixedDeltaTime*moveSpeed, Time.fixedDeltaTime, 0.0f);
                                }
                                else
                                {
                                    transform.Translate(-Time.fixedDeltaTime*moveSpeed, 0.0f, 0.0f);
                                }

                                // Goes through the setter, so the UI updates and the value cannot
                                // fall below 0.
                                inGameMobility -= mobilityReduce;
                            }
                            break;
                        case MoveState.right:
                            if (currentEdgeType != EdgeType.right)
                            {
                                if (checkDownColor != 0 && checkDownColor != -1)
                                {
                                    transform.Translate(Time.fixedDeltaTime*moveSpeed, Time.fixedDeltaTime, 0.0f);
                                }
                                else
                                {
                                    transform.Translate(Time.fixedDeltaTime*moveSpeed, 0.0f, 0.0f);
                                }

                                inGameMobility -= mobilityReduce;
                            }

                            break;
                        case MoveState.stand:
                            break;
                    }
                }   

                // For the local human the facing follows the drag angle, and the charge advances
                // on every step.
                if (photonView.isMine && synchronization.playerAvartar && (!photonView.isSceneView))
                {
                    CheckFaceState();
                }
                CheckForce();       
            }
        }
    }

    /// <summary>
    /// Each frame it probes 0.1 above midTransform and, while that pixel is opaque, raises the
    /// player 0.1. It stops once that point is transparent or misses the terrain.
    /// </summary>
    IEnumerator CheckReposition()
    {
        bool _canUp = false;
        float _checkDownColor = 0;
        while (!_canUp)
        {
            _checkDownColor = CheckColor(midTransform.position + new Vector3(0f, 0.1f, 0f));
            if (_checkDownColor == 0 || _checkDownColor == -1)
            {
                _canUp = true;
            }
            else
            {
                transform.position += new Vector3(0f, 0.1f, 0f);
                _canUp = false;
            }
            yield return 1;
        }
    }

    public void CheckFaceState()
    {
        // Angles beyond ±90 degrees face left (for example 120); anything else, such as 30, faces
        // right.
        if (script_DragIncircle.AngleDegrees > 90 || script_DragIncircle.AngleDegrees < -90)
        {
            faceState = FaceState.left;
            synchronization.playerAvartar.transform.localEulerAngles = new Vector3(synchronization.playerAvartar.transform.localEulerAngles.x, 180, synchronization.playerAvartar.transform.localEulerAngles.z);
        }
        else
        {
            faceState = FaceState.right;
            synchronization.playerAvartar.transform.localEulerAngles = new Vector3(synchronization.playerAvartar.transform.localEulerAngles.x, 0, synchronization.playerAvartar.transform.localEulerAngles.z);
        }
    }

    public void CheckForce()
    {
        if (isForceButtonClick)
        {
            if (slider_isRight)
            {
                // Moves by fixedDeltaTime / 4 per step, so 0 to 1 takes 4 seconds of physics time
                // and a full rise and fall takes about 8.
                ui_currentForceSlider.sliderValue += Time.fixedDeltaTime / 4f;
            }
            else
            {
                ui_currentForceSlider.sliderValue -= Time.fixedDeltaTime / 4f;
            }

            // The direction turns and the turn ends only when the value equals exactly 1 or 0.
            if (ui_currentForceSlider.sliderValue == 1)
            {
                slider_isRight = false;
            }
            else if (ui_currentForceSlider.sliderValue == 0)
            {
                // Falling back to 0 after reaching 1 ends the turn and triggers an automatic
                // release.
                if (!slider_isRight)
                {
                    SetTurnOver();
                    synchronization.AutoRelease();
                }
                slider_isRight = true;
            }
            currentForce = ui_currentForceSlider.sliderValue;
        }
    }

    /// <summary>
    /// 获取物体的下一步坐标，通过x，y
    /// </summary>
    /// <param name="checkPosition">当前物体的坐标+ 下一步走的坐标</param>
    /// <returns>
    /// 该点的透明度
    /// </returns>
    public float CheckColor(Vector3 checkPosition)
    {
        //下一步水平坐标是否有障碍物
        //---------------------------------左右射线
        leftRightHit = Physics.Raycast(checkPosition, Vector3.forward, out hit, 5f, layerMask);

        // Casts forward along +Z up to 5 units from the probe point onto layer 14 and returns the
        // alpha of the texture pixel at the hit. If that misses it retries 0.2 lower, and if both
        // miss it returns -1. Callers treat 0 and -1 as open space.
        if (leftRightHit)
        {

            Texture2D mapTexture = (Texture2D)hit.transform.gameObject.renderer.material.mainTexture;
            Vector2 pixelUV = hit.textureCoord;

            // The UV is scaled to pixels and rounded; for example UV (0.5, 0.25) on a 512×256
            // texture reads pixel (256, 64).
            float xWidth = pixelUV.x * mapTexture.width;
            float yHeight = pixelUV.y * mapTexture.height;

            int xPObS = Mathf.RoundToInt(xWidth);
            int yPObS = Mathf.RoundToInt(yHeight);

            Color roundColor = mapTexture.GetPixel(xPObS, yPObS);
            return roundColor.a;
        }
        else
        {

            if (Physics.Raycast(checkPosition - Vector3.up * 0.2f, Vector3.forward, out hit, 5f, layerMask))
            {

                Texture2D mapTexture = (Texture2D)hit.transform.gameObject.renderer.material.mainTexture;
                Vector2 pixelUV = hit.textureCoord;

                float xWidth = pixelUV.x * mapTexture.width;
                float yHeight = pixelUV.y * mapTexture.height;

                int xPObS = Mathf.RoundToInt(xWidth);
                int yPObS = Mathf.RoundToInt(yHeight);
                Color roundColor = mapTexture.GetPixel(xPObS, yPObS);

                return roundColor.a;
            }
        }

        return -1f;
    }

    /// <summary>
    /// 技能点击，用于按钮点击事件
    /// </summary>
    /// <param name="_id">技能实例编号.</param>
    public void SkillClick(int _id)
    {
        // A linear search by ID. When no skill matches, si stays null and is passed on as it is.
        DB.Model.Skill si = null;
        //根据技能编号查询技能信息资料
        foreach (DB.Model.Skill _si in GetInfosFromWebServer.skill)
        {
            if (_id == _si.ID)
            {
                si = _si;
                break;
            }
        }
        SkillClick(si);
    }

    public void SkillClick(DB.Model.Skill si)
    {
        // Every skill plays the skill sound, spends its mobility cost and is shown. Only skill
        // type 4 also gets an immediate effect, chosen by ID below.
        GetPlayerInfos.mInstance.PlaySound("S_Skill");

        if (si.SkillType.HasValue&&(si.SkillType.Value==4))
        {
            // ID 11 hides the player, 9 heals self by Recover, 10 heals the whole group by Recover
            // and 15 adds dander; other IDs of type 4 have no extra effect here.
            if (si.ID == 11)
            {
                synchronization.HideSkillClick();
            }
            else if (si.ID == 9)
            {
                synchronization.AddHPSkillClick(System.Convert.ToSingle(si.Recover));
            }
            else if (si.ID == 10)
            {
                gameManager.OnGroupHPAdd(playerBattleAbility.Group, System.Convert.ToSingle(si.Recover));
            }
            else if (si.ID == 15)
            {
                synchronization.AddDanderSkillClick();
            }
        }

        // The cost goes through the inGameMobility setter, so it clamps at 0 and refreshes the
        // label.
        inGameMobility -= si.InGameMobilityCost.Value;
        synchronization.ShowLittleSkill(si.ID);
    }

    public void OnEdgeEnter(EdgeType _et)
    {
        // The edge is recorded even while flying, so walking into it is blocked afterwards.
        currentEdgeType = _et;

        // A flying owner asks to be put back at beforeFlyPosition instead of dying.
        if (isFly)
        {
            if (photonView.isMine)
            {
                synchronization.IsRepositionNow(beforeFlyPosition);
            }
        }
        else if (_et == EdgeType.dowm)
        {
            // Only the bottom edge kills: the player dies, physics stops, ground checks end and
            // the rigidbody is removed.
            print("EdgeType.dowm");

            synchronization.OnDeath(true);
            rigidbody.velocity = Vector3.zero;
            rigidbody.useGravity = false;
            isCheckCanDown = false;
            Destroy(rigidbody);
        }
    }

    public void OnEdgeExit(EdgeType _et)
    {
        // Any edge exit clears the stored edge, whichever edge was left.
        currentEdgeType = EdgeType.none;
    }

	private void OnDestroy()
	{
		// Removes the handler added in Awake so GameManager does not call a destroyed player.
		if (gameManagerGO)
		{
			gameManagerGO.GetComponent<GameManager>().OnNumberChange -= this.OnNumberChange;
		}
	}

}
