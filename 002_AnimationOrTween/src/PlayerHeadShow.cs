/*
 * A nameplate that follows a world target: each FixedUpdate it projects three points around the
 * target from the main camera's viewport into uiCamera space, placing the HP plate below, the
 * VIPFoodExp badge group to the lower right and the guild group above. Setters fill the HP bar,
 * labels, badges and guild info, remembering what was set so HideByRate can later hide all parts,
 * dim them to half alpha, or show them fully without re-enabling parts that were never set. When
 * the target is destroyed, the plate and both groups are destroyed too.
 */
using UnityEngine;

public class PlayerHeadShow : MonoBehaviour {
	
	
	public UILabel uiLabel_name;
	public UILabel uiLabel_level;
	public UISlider slider_Blood;
	public UISprite sprite_1;
	public UISprite sprite_2;
	public UISprite sprite_3;
	public UISprite sprite_VIP;
	public UISprite sprite_Food;
	public UISprite sprite_Exp;
	/// <summary>
	/// Badge names kept from SetVip, SetFood and SetExp; Show and HalfHide re-enable a badge only
	/// when its name is non-empty.
	/// </summary>
	private 	string string_VIP;
	private 	string string_Food;
	private 	string string_Exp;
	public int maxHitPoint;
	private int _currentHP;
	private bool _isSameGroup;
		public GameObject VIPFoodExp;
		public GameObject Sociaty;
		public UISprite spriteMobility;
		public UISprite spriteEXP;
		public UISprite spriteSmithy;
		public UISprite spriteGold;
		public UISprite spriteSocityLevel;
		public UILabel labelSociatyName;
		/// <summary>
		/// Guild values cached by SetSociaty; until it runs they are zero or null, so Show and
		/// HalfHide leave every guild widget untouched. The name field hides the inherited
		/// Object.name inside this class.
		/// </summary>
		int mobility;
		float smithy;
		float exp;
		float gold;
		int level;
		string name;
	

		public bool isSameGroup{
		get{
			return _isSameGroup;
		}
		set{
			_isSameGroup = value;
			if(value){
				sprite_2.spriteName = "GUI_Slider_PlayerHp_B";
				sprite_3.spriteName = "GUI_Slider_PlayerHp_DB";
			}else{
				sprite_2.spriteName = "GUI_Slider_PlayerHp_R";
				sprite_3.spriteName = "GUI_Slider_PlayerHp_Y";
			}
		}
	}
	
	/// <summary>
	/// Fill is value over maxHitPoint without clamping: 45 of 90 gives 0.5; at maxHitPoint 0 the
	/// float division yields Infinity or NaN, so SetMaxHP comes first.
	/// </summary>
	public int currentHP{
		get{
			return _currentHP;	
		}
		set{
			_currentHP = value;
			slider_Blood.sliderValue = (float)value / (float)maxHitPoint;
		}
	}
	
	
		public void SetMaxHP(int _hp){
		maxHitPoint = _hp;
		currentHP = _hp;
	}
	
	
	public void AddHP(int _hp){
		currentHP += _hp;
	}
	
	public void SetCurretHPValue(int _hp){
		currentHP = _hp;
	}


		public void SetLabelName(string name , Color32 _c){	
		uiLabel_name.text = name;
			uiLabel_name.color = _c;
		}
	
		public void SetLabelLevel(string _name , Color32 _c){
				uiLabel_level.text = _name;
				uiLabel_level.color = _c;
		}
		
		
		/// <summary>
		/// A null or empty name hides the badge; only the VIP badge is resized pixel-perfect.
		/// </summary>
		public void SetVip(string _name){
				string_VIP = _name;
				if(!string.IsNullOrEmpty(string_VIP)){
						sprite_VIP.enabled = true;
						sprite_VIP.spriteName = _name;
						sprite_VIP.MakePixelPerfect();
				}else{
						sprite_VIP.enabled = false;
				}
		}
	
		public void SetFood(string _name){
				string_Food = _name;
				if(!string.IsNullOrEmpty (_name)){
						sprite_Food.enabled = true;
						sprite_Food.spriteName = _name;
				}else{
						sprite_Food.enabled = false;
				}		
		}
	
		public void SetExp(string _name){
				string_Exp = _name;
				if(!string.IsNullOrEmpty (_name)){
						sprite_Exp.enabled = true;
						sprite_Exp.spriteName = _name;
				}else{
						sprite_Exp.enabled = false;
				}
		}

		/// <summary>
		/// Reads indices 15 to 20, so info needs at least 21 entries, and each unboxing cast needs
		/// that exact boxed type, e.g. a boxed double at index 16 throws InvalidCastException.
		/// Guild icons are only ever enabled here, never disabled.
		/// </summary>
		public void SetSociaty(object[] info){
			
				mobility = (int)info[15];   // 公會行動點
			
				smithy = (float)info[16]; // 公會鍛造
			
				exp =(float) info[17];   // 公會經驗加成
			
				gold =(float) info[18]; // 公會金錢加成
			
				level = (int)info[19];  // 公會位階
			
				name = (string)info[20];  // 公會名稱
			
				if(mobility>0){
			
					spriteMobility.enabled  = true;
			
				}
				if(smithy>0){
			
					spriteSmithy.enabled = true;
			
				}
				if(exp >0){
			
					spriteEXP.enabled = true;
			
				}
				if(gold>0){
			
					spriteGold.enabled = true;
			
				}
				if(level !=0){
					spriteSocityLevel.enabled = true;
					// Levels below 10 get a zero pad: level 7 becomes "I_S_B_07", level 12
					// "I_S_B_12".
					if(level<10){
						spriteSocityLevel.spriteName = "I_S_B_0"+level;
					}else{
						spriteSocityLevel.spriteName = "I_S_B_"+level;
					}
				}
				if(!string.IsNullOrEmpty(name)){
					
					labelSociatyName.text = name;
			
				}
		
		}
		/// <summary>
		/// Target to follow and the camera that draws the plate; both must be set for FixedUpdate
		/// to move anything.
		/// </summary>
		public Transform target;
		public Camera uiCamera;
		
		public void SetTarget(Transform _transform){
				target = _transform;
		}
		void Start () {
			
				// With no camera assigned, borrows SkillLittleShowController's camera when that
				// instance exists.
				if(!uiCamera){
						if(SkillLittleShowController.mInstance){
								uiCamera = SkillLittleShowController.mInstance.uiCamera;
						}
			   }
		       
		}
		
        /// <summary>
        /// The presence of sprite_1 gates the whole HP-bar-and-badge block, while the guild widgets
        /// are disabled unconditionally.
        /// </summary>
        void Hide(){
				
                        uiLabel_name.enabled = false;
                        uiLabel_level.enabled = false;
						
						if(sprite_1){
                        sprite_1.enabled = false;
                        sprite_2.enabled = false;
                        sprite_3.enabled = false;
                        sprite_VIP.enabled = false;
						sprite_Food.enabled =false;
						sprite_Exp.enabled =false;
						}
						spriteMobility.enabled = false;
						spriteEXP.enabled = false;
						spriteSmithy.enabled = false;
						spriteGold.enabled = false;
						spriteSocityLevel.enabled = false;
						labelSociatyName.enabled = false;
		}
		
        /// <summary>
        /// Restores full opacity and re-enables badges and guild widgets only where the stored
        /// values show something was set; guild icons need a positive value, the level any non-zero
        /// value.
        /// </summary>
        void Show(){
		
                        uiLabel_name.enabled = true;
                        uiLabel_level.enabled = true;
			
						if(sprite_1){
                        sprite_1.enabled = true;
                        sprite_2.enabled = true;
                        sprite_3.enabled = true;
						if(!string.IsNullOrEmpty(string_VIP)){
                        sprite_VIP.enabled = true;
						}
						if(!string.IsNullOrEmpty(string_Food)){
						sprite_Food.enabled = true;
						}
						if(!string.IsNullOrEmpty (string_Exp)){
						sprite_Exp.enabled = true;
						}
						}
                        
						
						
						uiLabel_name.alpha = 1f;
						uiLabel_level.alpha = 1f;
						
						if(sprite_1){
						sprite_1.color = new Color32(255,255,255,255);
						sprite_2.color = new Color32(255,255,255,255);
						sprite_3.color = new Color32(255,255,255,255);
						
						if(!string.IsNullOrEmpty(string_VIP)){
								sprite_VIP.color = new Color32(255,255,255,255);
						}
						
						if(!string.IsNullOrEmpty(string_Food)){
								sprite_Food.color = new Color32(255,255,255,255);
						}
						if(!string.IsNullOrEmpty(string_Exp)){
								sprite_Exp.color = new Color32(255,255,255,255);
						}
						}
						
					if(mobility>0){
							
							spriteMobility.enabled  = true;
							spriteMobility.color = Color.white;
					}
					if(exp >0){
							
							spriteEXP.enabled = true;
							spriteEXP.color = Color.white;
					}
					if(smithy>0){
							
							spriteSmithy.enabled = true;
							spriteSmithy.color= Color.white;
					}
					if(gold>0){
							spriteGold.enabled = true;
							spriteGold.color = Color.white;
					
					}
					if(level !=0){
							spriteSocityLevel.enabled = true;
							spriteSocityLevel.color = Color.white;
					}
					if(!string.IsNullOrEmpty(name)){
							labelSociatyName.enabled = true;
							labelSociatyName.color = Color.white;
					}
                        
		}
		
		/// <summary>
		/// Same visibility rules as Show, but labels at alpha 0.5 and sprites at alpha 128 of 255,
		/// about half.
		/// </summary>
		void HalfHide(){
				
				uiLabel_name.enabled = true;
				uiLabel_level.enabled = true;
				
				if(sprite_1){
				sprite_1.enabled = true;
				sprite_2.enabled = true;
				sprite_3.enabled = true;
				if(!string.IsNullOrEmpty(string_VIP)){
				sprite_VIP.enabled = true;
				}
				if(!string.IsNullOrEmpty(string_Food)){
				sprite_Food.enabled = true;
				}
				if(!string.IsNullOrEmpty (string_Exp)){
				sprite_Exp.enabled = true;
				}
				}
				
				uiLabel_name.alpha = 0.5f;
				uiLabel_level.alpha = 0.5f;
				 Color32 _c = new Color32(255,255,255,128);
				if(sprite_1){
				sprite_1.color = _c;
				sprite_2.color = _c;
				sprite_3.color = _c;

				if(!string.IsNullOrEmpty(string_VIP)){
						sprite_VIP.color = _c;
				}

				if(!string.IsNullOrEmpty(string_Food)){
						sprite_Food.color = _c;
				}
				if(!string.IsNullOrEmpty(string_Exp)){
						sprite_Exp.color = _c;
				}
				}							
					if(mobility>0){
							
							spriteMobility.enabled  = true;
							spriteMobility.color = _c;
					}
					if(exp >0){
							
							spriteEXP.enabled = true;
							spriteEXP.color= _c;
					}
					if(smithy>0){
							
							spriteSmithy.enabled = true;
							spriteSmithy.color= _c;
					}
					if(gold>0){
							spriteGold.enabled = true;
							spriteGold.color= _c;
					
					}
					if(level !=0){
							spriteSocityLevel.enabled = true;
							spriteSocityLevel.color= _c;
					}
					if(!string.IsNullOrEmpty(name)){
							labelSociatyName.enabled = true;
							labelSociatyName.color= _c;
					}
                        
				
		}
		
		/// <summary>
		/// Exact float comparisons: only 0, 0.5 and 1 do anything, so 0.3 leaves the plate as it
		/// was.
		/// </summary>
		public void HideByRate (float _rate)
		{
				if (_rate == 0) {
						Hide ();
				} else if (_rate == 0.5f) {
						HalfHide ();	
				} else if (_rate == 1f) {
						Show ();	
				}
		}
		
		
		/// <summary>
		/// Each point goes from world to main-camera viewport to uiCamera world, then its local
		/// position is rounded to whole units with z set to 0.
		/// </summary>
		void FixedUpdate () {
				if(target && uiCamera){
						Vector3 tpos = Camera.mainCamera.WorldToViewportPoint(target.position+new Vector3(0,-1.4f,0));
						transform.position = uiCamera.ViewportToWorldPoint(tpos);
						tpos = transform.localPosition;
						tpos.x = Mathf.RoundToInt(tpos.x);
						tpos.y = Mathf.RoundToInt(tpos.y);
						tpos.z = 0;
						transform.localPosition = tpos;
						
						Vector3 VIPPos = Camera.mainCamera.WorldToViewportPoint(target.position+new Vector3(1.8f,-0.6f,0));
						VIPFoodExp.transform.position = uiCamera.ViewportToWorldPoint(VIPPos);
						VIPPos = VIPFoodExp.transform.localPosition;
						VIPPos.x = Mathf.RoundToInt(VIPPos.x);
						VIPPos.y = Mathf.RoundToInt(VIPPos.y);
						VIPPos.z = 0;
						VIPFoodExp.transform.localPosition = VIPPos;
						
						Vector3 TPos = Camera.mainCamera.WorldToViewportPoint(target.position+new Vector3(0,1.4f,0));
						Sociaty.transform.position = uiCamera.ViewportToWorldPoint(TPos);
						TPos = Sociaty.transform.localPosition;
						TPos.x = Mathf.RoundToInt(TPos.x);
						TPos.y = Mathf.RoundToInt(TPos.y);
						TPos.z = 0;
						Sociaty.transform.localPosition = TPos;
						
				}
				// A destroyed target compares equal to null, so all three objects are removed once
				// it goes; a plate never given a target is removed on its first FixedUpdate.
				if(!target){
						Destroy(VIPFoodExp);
						Destroy(this.gameObject);
						Destroy(Sociaty);
				}
		}
		
}
