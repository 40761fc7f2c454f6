/*
 * Drives one projectile from launch to removal. A shooter sets it up through SetBullet: the
 * Hashtable overload fills in the attacker, group and bullet kind, then hands the rest to the
 * plain overload. It can aim the bullet with ShootByPosition or the static ballistic helpers.
 * OnTriggerEnter either tweens the bullet onto a nearby aim sphere or, on touching a layer-15
 * object, cuts a terrain hole and calls Explode. Explode's coroutine damages everything in range,
 * plays effects and destroys the object, while Update keeps the body facing its velocity until a
 * homing tween takes over.
 */
using UnityEngine;
using System.Collections;
using DB.Model;

public class BulletScript : MonoBehaviour {

    /// <summary>
    /// The default covers layer 15 only. Start toggles bit 17, so the explosion query sees layers
    /// 15 and 17, unless the inspector value already had bit 17 set, in which case the toggle
    /// clears it.
    /// </summary>
    public int layerMask = 1 << 15;  //角色层掩码
    public GameObject smallSparks;
    public GameObject sprite;
    public int hole;
    public Effects effects;
	public string weaponType;								//武器类型
	public bool isBig;
	private bool isFrezze = false;							//是否速冻
	private bool isChangePosition = false;					//是否交换坐标
	public int playerID;									//玩家ID
	private Collider collider_closed;  
	/// <summary>
	/// Stays 255 until the Hashtable overload of SetBullet copies the "BulletType" entry, which
	/// selects freeze, exchange, triangle, blind and trace behaviour.
	/// </summary>
	private byte bulletID = 255;  							//子弹类型编码
	/// <summary>
	/// Counts trigger contacts with the shooter's own player object; only the second such contact
	/// explodes the bullet.
	/// </summary>
	private byte hitSelfTime = 0;							//击中自己次数记录
	private Synchronization synchronization_Attacker;		//发射子弹的同步脚本
	public float damagePlus = 1;							//变化幅度
	private bool isRota = true;								//是否角度变化
	/// <summary>
	/// Number of passes YiledExplode makes: 3 for the Triangle bullet kind, otherwise 1.
	/// </summary>
	private byte explodeTime = 1;							//子弹爆炸次数
	private int group = -1;									//子弹发送者的group
	private TextureType textureType = TextureType.Null;		//主角生成头像
	/// <summary>
	/// Written by GetForce as a side result, so each call overwrites the previous values for every
	/// bullet.
	/// </summary>
	public static float static_vy = 0;						//计算角度出来的vy
	public static float static_vx = 0;						//计算角度出来的vx
	public static float static_Angle = 0;					//计算角度出来的角度
	public bool isExplode = false;							//是否在爆炸状态
	public float positinY = -0.4f;							//设置地图要位置在爆炸中心点上的偏差
	private bool canFollow = false;							//是否可以追踪
	private int attacker_Level;								//攻击者的级数
	private bool isFirstBullet = false;						//是否是玩家飞出的第一颗子弹
	public SmoothMoves.TextureAtlas atlas;
	void Start ()
	{
		layerMask ^= 1 << 17;
		// canFollow stays false for the first 0.2 s, so a bullet cannot home onto an aim sphere
		// right after launch.
		StartCoroutine(SetCanFollow());
	}
	IEnumerator SetCanFollow()
	{
		yield return new WaitForSeconds(0.2f);
		canFollow = true;
	}
	public void DestroySelf()
	{
		// The hit-quality tip is shown only for the shooter's first bullet, the same closing step
		// YiledExplode ends with.
		if(synchronization_Attacker && isFirstBullet)
			synchronization_Attacker.ShowTextureTips(textureType);
		Destroy(gameObject);

	}
	/// <summary>
	/// Sets a launch velocity that reaches p with horizontal speed _vx: flight time is t = |dx| /
	/// _vx, and vy solves y0 + vy*t - 13*t*t = p.y. Example: from (0,0) to (10,0) with _vx 5 gives
	/// t 2 and vy 26, so velocity (5,26,0); a target on the left mirrors the x sign.
	/// </summary>
	public void ShootByPosition(float _vx,Vector3 p)
	{
		if(transform.position.x > p.x)
		{
			float vx = _vx;
			float vy = 0;
			float t = (transform.position.x - p.x) / vx;
			vy = p.y /t - transform.position.y / t + 13 * t;	
			rigidbody.velocity = new Vector3(-vx,vy,0);
		}
		else 
		{
			float vx = _vx;
			float vy = 0;
			float t = (p.x - transform.position.x) / vx;
			vy = p.y /t - transform.position.y / t + 13 * t;
			rigidbody.velocity = new Vector3(vx,vy,0);
		}
	}
	/// <summary>
	/// Skips the ballistic path: gravity and velocity are switched off and iTween moves the bullet
	/// to p, read as a local position, in 0.05 s along a straight line.
	/// </summary>
	public void DShootByPosition(float _vx,Vector3 p)
	{
		rigidbody.useGravity = false;
		rigidbody.velocity = new Vector3(0 ,0 ,0);
		iTween.MoveTo(gameObject, iTween.Hash("position" , p, "time", 0.05f, "easetype",iTween.EaseType.linear, "islocal", true));
	}
	/// <summary>
	/// Uses the same vy formula as ShootByPosition but from an explicit launch point, and returns
	/// the launch angle in degrees. Example: _vx 5 and a target 10 to the left at equal height give
	/// t 2, vy 26, vx -5, so Atan2 yields about 100.9 degrees.
	/// </summary>
	public static float GetShootAngle(float _vx, Vector3 p, Vector3 _shootPosition)
    { 
		//根据水平速度和目标坐标得出角度
		float _vy = 0;
		if(_shootPosition.x > p.x)
		{
			float t = (_shootPosition.x - p.x) / _vx;
			_vy = p.y /t - _shootPosition.y / t + 13 * t;	
			_vx *= -1;
		}
		else 
		{
			float t = (p.x - _shootPosition.x) / _vx;
			_vy = p.y /t - _shootPosition.y / t + 13 * t;
		}
		
        return Mathf.Atan2(_vy, _vx) * Mathf.Rad2Deg;

    }
	/// <summary>
	/// Works backwards from an angle in degrees. _vx here holds the flight time found from the
	/// angle and the offset; vy and the horizontal speed follow from it, and the launch speed
	/// divided by 40 is returned. Example: 45 degrees from (0,0) to (26,0) gives time 1.414, vy
	/// 18.38, horizontal speed 18.38, angle 45, result 26 / 40 = 0.65.
	/// </summary>
	public static float GetForce(float _a, Vector3 _target, Vector3 _shoot)
	{
		float _vx = 0;

		float tan = Mathf.Tan(_a * Mathf.PI / 180);
		float deltaX = _target.x - _shoot.x;
		float deltaY = _target.y - _shoot.y;
		_vx = Mathf.Sqrt((deltaX - tan * deltaY) / tan / 13);
		float _vy = _target.y / _vx - _shoot.y / _vx + 13 * _vx;

		float _vf = deltaX / _vx;
		
		static_vy = _vy;
		static_vx = _vf;
		static_Angle = Mathf.Atan(_vy / _vf) / Mathf.PI * 180;
		
		float _m = _vy / 40 / Mathf.Sin(static_Angle * Mathf.PI / 180);
		
		return _m;
	}
	public float AngleDegrees(float _x, float _y)
	{
        return Mathf.Atan2(_y, _x)*Mathf.Rad2Deg;
    }

    //设置子弹
    public void SetBullet(Hashtable _ht)
    {
        // Value entries such as IsBig, PlayerID, DamagePlus, BulletType and group must be stored
        // with exactly these types, because unboxing a missing entry or a differently typed number
        // throws.
        string _weaponType = (string)_ht["WeaponType"];
        string spriteName = (string)_ht["SpriteName"];
        Effects p = (Effects)_ht["Effects"];
        bool _isBig = (bool)_ht["IsBig"];
        int _playerID = (int)_ht["PlayerID"];
        float _damagePlus = (float)_ht["DamagePlus"];
		isFirstBullet = (bool)_ht["IsFirstBullet"];
        bulletID = (byte)_ht["BulletType"];
        group = (int)_ht["group"];
        synchronization_Attacker = (Synchronization)_ht["Script"];
		// Requires the Script entry to be a Synchronization with a player controller; the level
		// read here later enables homing for levels 1 to 15.
		attacker_Level = synchronization_Attacker.playerController.playerBattleAbility.UserLevel;
        SetBullet(_weaponType, spriteName, p, _isBig, _playerID, _damagePlus);
        // The branches are exclusive, so at most one of freeze, exchange or triple explosion is
        // switched on.
        if (bulletID == (byte)ActiveLable.Freeze)
        {
            isFrezze = true;
        }
        else if (bulletID == (byte)ActiveLable.ExChange)
        {
            isChangePosition = true;
        }
        else if (bulletID == (byte)ActiveLable.Triangle)
        {
            explodeTime = 3;
        }

    }
    public void SetBullet(string _weaponType, string spriteName, Effects p, bool _isBig, int _playerID, float _damagePlus)
    {
        
        Hashtable _h=new Hashtable();
        _h.Add("Effects", p);
        damagePlus = _damagePlus;
        playerID = _playerID;
        // Player bullets (positive ID) take their x force from the current wind times 0.3 and keep
        // their y force. Bullets with ID zero or below get a fixed (0,-18,0). With a positive ID
        // but no WindController, the force is left unchanged.
        if (constantForce && WindController.mInstance && playerID > 0)
        {
            constantForce.force = new Vector3(WindController.mInstance.current_wind * 0.3f, constantForce.force.y, 0);
        }else if (playerID <= 0)
        {
            constantForce.force = new Vector3(0, -18, 0);
        }
        isBig = _isBig;
        weaponType = _weaponType;
        effects = p;
        SmoothMoves.Sprite sp = sprite.GetComponent<SmoothMoves.Sprite>();
        // Types "1" and "4" show the named atlas texture, and "2" does too while stretching the
        // sprite to 5 by 2; any other type keeps the sprite's current texture.
        if (_weaponType == "1" || _weaponType == "4")
        {
            sp.SetAtlas(atlas);		   
            sp.SetTextureGUID(atlas.GetTextureGUIDFromName(spriteName));
        }
        else if (_weaponType == "2")
        {
			sp.SetAtlas(atlas);		   
            sp.SetTextureGUID(atlas.GetTextureGUIDFromName(spriteName));
			sp.transform.localScale=new Vector3(5,2,0);
        }
        // The launch effect is parented to the bullet so it travels with it, and it is removed
        // after 20 s.
        if (isBig)
        {
            if (effects.WeaponUrberCastEffectUrl != null)
            {
                GameObject _bigEffect = Instantiate(Resources.Load("FX/Particals/" + effects.WeaponUrberCastEffectUrl, typeof(GameObject))) as GameObject;
                _bigEffect.transform.parent = transform;
                _bigEffect.transform.localPosition = Vector3.zero;
                Destroy(_bigEffect, 20);
            }
        }
        else
        {
            if (effects.WeaponCastEffectUrl != null)
            {
                GameObject _smallEffect = Instantiate(Resources.Load("FX/Particals/" + effects.WeaponCastEffectUrl, typeof(GameObject))) as GameObject;
                _smallEffect.transform.parent = transform;
                _smallEffect.transform.localPosition = Vector3.zero;
                Destroy(_smallEffect, 20);
            }
        }
    }
    /// <summary>
    /// Returns the layer-15 collider whose bounds lie nearest the bullet, or null if there is none;
    /// anything 1000 or more away is ignored, and on a tie the earlier entry wins.
    /// </summary>
    Collider FindClosedPlayer(Collider[] _colliders)
    {
        float _distance = 1000;
        Collider _closedCollider = null;
        foreach(var _c in _colliders)
        {
            if (_c.gameObject.layer == 15)
            {
                Vector3 closestPoint = _c.ClosestPointOnBounds(transform.position);

                float distance = Vector3.Distance(closestPoint, transform.position);
                if (distance < _distance)
                {
                    _distance = distance;
                    _closedCollider = _c;
                }
						
            }
        }
        return _closedCollider;
    }

    public void Explode()
    {
        // The flag makes repeated calls, such as several trigger contacts, start the coroutine
        // only once.
        if (!isExplode)
        {
            isExplode = true;
            StartCoroutine(YiledExplode());
        }
    }

    IEnumerator YiledExplode()
    {
        // Stopping motion and destroying the collider keep the bullet still and end further
        // trigger contacts while the explosion runs.
        rigidbody.useGravity = false;
        constantForce.force = Vector3.zero;
        rigidbody.velocity = Vector3.zero;
        Destroy(collider);

        for (int i = 0; i < explodeTime; i++)
        {
            // Each pass queries a radius of 2 around the bullet, so with explodeTime 3 the same
            // area is hit three times, 1.5 s apart.
            Collider[] colliders = Physics.OverlapSphere(transform.position, 2, layerMask);
            collider_closed = null;
            Vector3 _position = new Vector3(0, 0, 0);
            // Exchange bullets pass the shooter's ID and the nearest player's myNum to
            // GameManager.ChangePosition; defencer stays 0 when that player has no
            // Synchronization.
            if (isChangePosition)
            {
                int defencer = 0;
                collider_closed = FindClosedPlayer(colliders);
                if(collider_closed != null)
                {
                    _position = collider_closed.transform.position + new Vector3(0,0,-1);
                    Synchronization _syn = collider_closed.gameObject.GetComponent<Synchronization>();
                    if(_syn)
                    {
                        defencer = _syn.playerController.myNum;    
                    }
                    if(GameManager.mInstance)
                        GameManager.mInstance.ChangePosition(playerID, defencer);
                }
            }
            if (colliders.Length != 0 && synchronization_Attacker)
            {
                synchronization_Attacker.shootTime = 0;
            }
            foreach (Collider hit in colliders)
            {


                Synchronization _synchronization = hit.gameObject.GetComponent<Synchronization>();
                // Hitting anyone in the attacker's own group marks the shot as bad, overriding a
                // BestShoot set on contact.
                if (_synchronization != null && synchronization_Attacker != null && _synchronization.group == synchronization_Attacker.group)
                {
                    textureType = TextureType.BadShoot;
                }
                if (!isFrezze)
                {
                    Vector3 closestPoint = hit.ClosestPointOnBounds(transform.position);
                    float distance = Vector3.Distance(closestPoint, transform.position);
                    
                    // Damage falls off linearly over the radius and is scaled by damagePlus.
                    // Example: 0.5 from the bounds gives 0.75, and with damagePlus 1.2 that
                    // becomes 0.9; at a distance of 2 or more it is 0.
                    float distanceRate = 1f - Mathf.Clamp01(distance / 2);
                    distanceRate *= damagePlus;
                    Hashtable _ht = new Hashtable();
                    _ht.Add("DistanceRate", distanceRate);
                    _ht.Add("AttackPlayerID", playerID);
                    // The ID is whatever remains after removing "Player_" from the name; int.Parse
                    // throws if that is not a number.
                    if(Manager.Player.IsFB && hit.gameObject.name.IndexOf("Player_") >= 0)
                    {
                        Manager.FBManager.DefenceMonsterID = int.Parse(hit.gameObject.name.Replace("Player_",string.Empty));
                    }
                    // Objects up the hierarchy without a BeHitted method are skipped without
                    // error.
                    hit.SendMessageUpwards("BeHitted", _ht, SendMessageOptions.DontRequireReceiver);

                    if (bulletID == (byte)ActiveLable.Blind && _synchronization)
                    {
                        _synchronization.BeBlind();
                    }
                }
                else
                {
                    // Freeze bullets deal no damage and only freeze targets that have a
                    // Synchronization.
                    if (_synchronization)
                    {
                        _synchronization.BeFrezzed();
                    }
                }
            }

            //弹头爆炸效果
            GameObject _explode = null;
            AudioClip clip = null;
            // Big shots use the big hit effect and sound. Small shots use ParticalController's
            // freeze or exchange particles when those kinds apply, and the normal hit effect
            // otherwise, but only when WeaponHitEffectUrl is set.
            if (isBig)
            {
                if (!string.IsNullOrEmpty(effects.WeaponUrberHitEffectUrl))
                {
                    _explode = Instantiate(Resources.Load("FX/Particals/" + effects.WeaponUrberHitEffectUrl)) as GameObject;


                    clip = (Resources.Load("Sounds/" + effects.WeaponUrberHitSoundUrl, typeof(AudioClip))) as AudioClip;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(effects.WeaponHitEffectUrl))
                {
                    if (isFrezze)
                    {
                        _explode = ParticalController.mInstance.AddPartical(transform,"Ski_Hit_Freeze", false);
                    }
                    else if (isChangePosition)
                    {
                        if (collider_closed)
                        {
                            _explode = ParticalController.mInstance.AddPartical(_position, "Ski_Convey");
                            print(collider_closed.gameObject.name+"+++++++++"+collider_closed.gameObject.transform.position+"+"+_explode.transform.position);
                        }
                        else
                        {
                            _explode = ParticalController.mInstance.AddPartical(transform, "Ski_Convey", false);
                        }

                    }
                    else
                    {
                        
                        _explode = Instantiate(Resources.Load("FX/Particals/" + effects.WeaponHitEffectUrl)) as GameObject;
                        
                    }


                    clip = (Resources.Load("Sounds/" + effects.WeaponHitSoundUrl, typeof(AudioClip))) as AudioClip;
                }
            }

            if (_explode)
            {
                // Exchange effects keep the position chosen above; all others sit at the bullet,
                // moved 1 lower in z.
                if (!isChangePosition)
                    _explode.transform.position = transform.position + new Vector3(0, 0, -1);
                
                // The sound plays on a source added to the effect object, so it ends when the
                // effect is destroyed after 3 s (big) or 1 s.
                if (GameManager.mInstance.isSoundOn)
                {
                    AudioSource audio = _explode.AddComponent<AudioSource>();
                    audio.clip = clip;
                    audio.PlayOneShot(clip);
                }

                if (isBig)
                {

                    Destroy(_explode, 3);
                }
                else
                {
                    Destroy(_explode, 1);
                }
            }
            // Only a big shot of weapon type "4" calls Shake with 3; every other shot uses 1.
            if (isBig && weaponType == "4")
            {
                TBDragOrbit.MySelf.Shake(3);
            }
            else
            {
                TBDragOrbit.MySelf.Shake(1);
            }

            // A single explosion waits one frame before cleanup; multi-pass explosions wait 1.5 s
            // after each pass, the last one included.
            if(explodeTime == 1)
            {
                yield return 1;
            }else{
                yield return new WaitForSeconds(1.5f);
            }
        }


        if (synchronization_Attacker && isFirstBullet)
            synchronization_Attacker.ShowTextureTips(textureType);
        Destroy(gameObject);



    }
    void OnTriggerEnter(Collider other)
    {
        //追踪碰撞
        if ((bulletID == (byte)ActiveLable.PositiveTrace || bulletID == (byte)ActiveLable.NegativeTrace) || (attacker_Level <= 15 && attacker_Level > 0))
        {
            if (other.gameObject.name == "Aim_Sphere" && canFollow)
            {
                Synchronization _sciprt = other.transform.parent.GetComponent<Synchronization>();
                int _group = -1;
                if (_sciprt)
                {
                    _group = _sciprt.group;
                }
                // The bullet ignores its shooter's own aim sphere and those of its group.
                // Otherwise it drops physics and tweens onto the sphere in 0.2 s, facing it, and
                // setting isRota false stops Update from turning it back along the velocity.
                if (other.transform.parent.name != "Player_" + playerID && group != _group)
                {
                    gameObject.rigidbody.velocity = Vector3.zero;
                    gameObject.rigidbody.useGravity = false;
                    iTween.MoveTo(gameObject, iTween.Hash("position", other.gameObject.transform, "time", 0.2f,
                        "easetype", iTween.EaseType.linear, "islocal", false, "looktarget", other.gameObject.transform));
                    isRota = false;
                }
            }
        }
        if (other.gameObject.layer == 15)
        {
            // The first contact with the shooter's own player is ignored. The second cuts a hole
            // at that player's position, offset by positinY, and explodes the bullet as a bad
            // shot.
            if (other.gameObject.name == "Player_" + playerID)
            {
                hitSelfTime++;
                if (hitSelfTime == 2)
                {

                    TerrainHole.mInstance.SetHole(other.transform.position + new Vector3(0,positinY, -0.1f), collider);


                    if (synchronization_Attacker)
                    {
                        synchronization_Attacker.shootTime = 0;
                        textureType = TextureType.BadShoot;
                    }
                    Explode();
                }
            }
            else
            {
                // Contact with any other layer-15 object cuts a hole there and explodes the bullet
                // as a best shot.
                TerrainHole.mInstance.SetHole(other.transform.position + new Vector3(0,positinY, -0.1f), collider);


                if (synchronization_Attacker)
                {
                    synchronization_Attacker.shootTime = 0;
                    textureType = TextureType.BestShoot;
                }
                Explode();
            }

        }


    }

    // Update is called once per frame
    void Update()
    {

		// Type "2" bullets keep their sprite unspun, while the others spin it at 1500 degrees per
		// second; both align forward with the velocity while isRota is set and the bullet moves.
		if(weaponType != "2"){
			sprite.transform.Rotate(- Vector3.forward * Time.deltaTime * 1500, Space.Self);		
			if(isRota && rigidbody.velocity != Vector3.zero)
				transform.rotation = Quaternion.LookRotation(rigidbody.velocity.normalized, Vector3.up);
		}
		else
		{
			if(isRota && rigidbody.velocity != Vector3.zero)
				transform.rotation = Quaternion.LookRotation(rigidbody.velocity.normalized, Vector3.up);
		}
        
    }

 
}
