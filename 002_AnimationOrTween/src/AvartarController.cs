/*
 * Builds and dresses avatar characters from item data. Instantiate and InsByHas clone a base male
 * or female model and cache its PlayerStyleController in a shared field. The Check* helpers then
 * use that field to swap or restore per-bone textures, and the animation coroutine uses it to play
 * a weapon-specific clip. Items are resolved against GetInfosFromWebServer's weapon and equipment
 * lists, with eType 0 meaning weapon, and the chosen textures are also recorded in PlayerInfo's
 * tables. Static helpers build the default texture tables and derive a particle name and totals
 * from the worn items' colors and levels.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DB.Model;
using UnityEngine;

public class AvartarController : MonoBehaviour {
	
	
	/// <summary>
	/// Controller of the most recently cloned model; each Instantiate or InsByHas call replaces it,
	/// so every later texture swap and animation goes to that latest model.
	/// </summary>
	PlayerStyleController playerStyleController;
	/// <summary>
	/// Clip name chosen by CheckAnimation and polled each frame by DelayPlayAnimation.
	/// </summary>
	string animationName;
	public static AvartarController mInstance;
	
	void Awake()
	{
		mInstance=this;
	}
	/// <summary>
	/// Overloads the inherited Instantiate, and the single-argument calls inside still reach
	/// Unity's clone. Any ForM other than "F" gets the male base, and null entries in listWear are
	/// skipped. Because ChangeAvartar writes PlayerInfo fields, building a model also updates the
	/// stored weapon and equipment tables.
	/// </summary>
	public GameObject Instantiate(string ForM,List<StorageItem> listWear)
	{
		GameObject person;
		if(ForM=="F")
		{
			person = Instantiate(Resources.Load("BaseFemale")) as GameObject;
			
		}
		else
		{
			person = Instantiate(Resources.Load("BaseMale")) as GameObject;
			
		}
		// Must be cached before the loop, because ChangeAvartar's helpers all act through this
		// field.
		playerStyleController = person.GetComponent<PlayerStyleController>();
		foreach(StorageItem si in listWear)
		{
			if(si!=null)
			{
				ChangeAvartar(ForM,si,false);
			}
		}
		return person;
	}
    /// <summary>
    /// 通过Has创建人物头像
    /// </summary>
    /// <param name="ForM"></param>
    /// <param name="w"></param>
    /// <param name="e"></param>
    /// <returns></returns>
    public GameObject InsByHas(string ForM, Hashtable w,Hashtable e)
	{
		
		GameObject person;
		if(ForM=="F")
		{
			person = Instantiate(Resources.Load("BaseFemale")) as GameObject;
			
		}
		else
		{
			person = Instantiate(Resources.Load("BaseMale")) as GameObject;
			
		}
		playerStyleController = person.GetComponent<PlayerStyleController>();
        if (Application.loadedLevelName == "GameLoading")
        {
            playerStyleController.IsGame = true;
        }
        else
        {
            playerStyleController.IsGame = false;
        }
		Hashtable wh = new Hashtable();
		Hashtable eh = new Hashtable();
		// Keeps only entries whose texture differs from the default in Manager.Player.Bones, so
		// default slots are not swapped; each value is turned into text with ToString, so a null
		// value throws.
		foreach(string key in w.Keys)
		{
			if(w[key].ToString()!=Manager.Player.Bones[key])
			{
				wh.Add(key,w[key]);
			}
		}
		foreach(string key in e.Keys)
		{
			if(e[key].ToString()!=Manager.Player.Bones[key])
			{
				eh.Add(key,e[key]);
			}
		}
		// Weapon textures go in SwapTexture's second argument and equipment in the first, the same
		// order the Check* helpers use.
		playerStyleController.SwapTexture(null,wh);
		playerStyleController.SwapTexture(eh,null);
		return person;
	}

    /// <summary>
    /// 为游戏中人物换武器用的Has里面只有武器的键值
    /// </summary>
    /// <param name="w"></param>
    /// <returns></returns>
    public string WeaponGetSprite(Hashtable w)
    {
        // Returns w["L_Weapon"] as text when that key is present, since the else branch only runs
        // when it equals the default; otherwise it returns this axe texture. Other keys are
        // compared but ignored.
        string t = "Tex_Weapon_Axe01_D";
        foreach (string key in w.Keys)
        {
            if (w[key].ToString() != Manager.Player.Bones[key])
            {
                if (key == "L_Weapon")
                {
                    t = w[key].ToString();
                }
            }
            else
            {
                if (key == "L_Weapon")
                {
                     t = Manager.Player.Bones[key];
                }
            }
        }
        return t;
    }
	/// <summary>
	/// 得到武器类型和武器颜色等级
	/// </summary>
	/// <param name="listWear"></param>
	/// <returns></returns>
	public string GetAvartarHas(List<StorageItem> listWear,Hashtable _weaponHas,Hashtable _equipmentHas)
	{
		// s becomes the matched weapon's WeaponType and col its item ID, giving "type&id". For
		// example, a type-2 weapon with ID_type 105 gives "2&105", and a list with no weapon gives
		// "1&0". With several weapons the last one wins, and if no record matches, col still
		// changes but s does not.
		string s="1";
		int col=0;
		foreach(StorageItem si in listWear)
		{
			if(si!=null)
			{
				
				if(si.eType==0)
				{
                    col=si.ID_type;
					// foreach with break takes only the first record whose ID matches.
					foreach(Weapon w in GetInfosFromWebServer.weapon.Where(p=>p.ID==si.ID_type))
					{
						s=GetWeaponHas(w,_weaponHas);
						break;
					}
				}
				else
				{
					foreach(Equipment e in GetInfosFromWebServer.equipment.Where(p=>p.ID==si.ID_type))
					{
						GetEquipmentHas(e,_equipmentHas);
						break;
					}
				}
			}
		}
        s += "&" + col;
		return s;
	}
	/// <summary>
	/// Copies each hand texture unless it is "0" or null, which leaves that slot's existing entry
	/// untouched, and returns the weapon type as text.
	/// </summary>
	string GetWeaponHas(Weapon w,Hashtable _weaponHas)
	{
		string s="1";
		if(w.L_Weapon!="0"&&w.L_Weapon!=null)
		{
			_weaponHas["L_Weapon"]=w.L_Weapon;
		}
		if(w.R_Weapon!="0"&&w.R_Weapon!=null)
		{
			_weaponHas["R_Weapon"]=w.R_Weapon;
		}
		s=w.WeaponType.ToString();
		return s;
	}
	/// <summary>
	/// Uses the same rule per equipment slot: "0" or null leaves that slot's entry as it was.
	/// Several items therefore merge into one table, and later items overwrite earlier ones on
	/// shared slots.
	/// </summary>
	void GetEquipmentHas(Equipment e,Hashtable _equipmentHas)
	{
		if(e.Halo!="0"&&e.Halo!=null)
		{
			_equipmentHas["Halo"]=e.Halo;
		}
		if(e.Body!="0"&&e.Body!=null)
		{
			_equipmentHas["Body"]=e.Body;
		}
		if(e.Tail!="0"&&e.Tail!=null)
		{
			_equipmentHas["Tail"]=e.Tail;
		}
		if(e.L_Wing!="0"&&e.L_Wing!=null)
		{
			_equipmentHas["L_Wing"]=e.L_Wing;
		}
		if(e.R_Wing!="0"&&e.R_Wing!=null)
		{
			_equipmentHas["R_Wing"]=e.R_Wing;
		}
		if(e.Necklace_B!="0"&&e.Necklace_B!=null)
		{
			_equipmentHas["Necklace_B"]=e.Necklace_B;
		}
		if(e.L_Leg!="0"&&e.L_Leg!=null)
		{
			_equipmentHas["L_Leg"]=e.L_Leg;
		}
		if(e.R_Leg!="0"&&e.R_Leg!=null)
		{
			_equipmentHas["R_Leg"]=e.R_Leg;
		}
		if(e.Back!="0"&&e.Back!=null)
		{
			_equipmentHas["Back"]=e.Back;
		}
		if(e.Face!="0"&&e.Face!=null)
		{
			_equipmentHas["Face"]=e.Face;
		}
		if(e.Helm!="0"&&e.Helm!=null)
		{
			_equipmentHas["Helm"]=e.Helm;
		}
		if(e.Helm_Back!="0"&&e.Helm_Back!=null)
		{
			_equipmentHas["Helm_Back"]=e.Helm_Back;
		}
		if(e.Body_L_Arm!="0"&&e.Body_L_Arm!=null)
		{
			_equipmentHas["Body_L_Arm"]=e.Body_L_Arm;
		}
		if(e.L_Hand!="0"&&e.L_Hand!=null)
		{
			_equipmentHas["L_Hand"]=e.L_Hand;
		}
		if(e.Body_R_Arm!="0"&&e.Body_R_Arm!=null)
		{
			_equipmentHas["Body_R_Arm"]=e.Body_R_Arm;
		}
		if(e.R_Hand!="0"&&e.R_Hand!=null)
		{
			_equipmentHas["R_Hand"]=e.R_Hand;
		}
		if(e.Bone!="0"&&e.Bone!=null)
		{
			_equipmentHas["Bone"]=e.Bone;
		}
		
	} 
	
	/// <summary>
	/// eType 0 marks a weapon, and any other value is looked up as equipment.
	/// PlayerInfo.weapon_ID_Type is set even if no weapon record matches. ForM "Nothing" skips the
	/// animation change, and "I" is passed as the clip suffix.
	/// </summary>
	void ChangeAvartar(string ForM,StorageItem si,bool isClear)
	{
		if(si.eType==0)
		{
			PlayerInfo.weapon_ID_Type=si.ID_type;
			foreach(Weapon w in GetInfosFromWebServer.weapon.Where(p=>p.ID==si.ID_type))
			{
				if(ForM!="Nothing")
				{
					CheckAnimation(w,"I",isClear,ForM);
				}
				CheckWeaponAvartar(w,isClear);
				break;
			}
		}
		else
		{
			foreach(Equipment e in GetInfosFromWebServer.equipment.Where(p=>p.ID==si.ID_type))
			{
				CheckEquipmentAvartar(e,isClear);
				break;
			}
		}
	}
	/// <summary>
	/// For each hand the weapon fills, clearing or a texture equal to the Bones default restores
	/// the bone; otherwise the texture is queued for one SwapTexture call at the end.
	/// PlayerInfo.weaponHas is updated in both cases, so it records the item even after a clear,
	/// and a clear performs no swap.
	/// </summary>
	void CheckWeaponAvartar(Weapon w,bool isClear)
	{
		//初始化Hashtable
		Hashtable ht = new Hashtable();
		
		if(w.L_Weapon!="0"&&w.L_Weapon!=null)
		{
			if(isClear||Manager.Player.Bones["L_Weapon"]==w.L_Weapon)
			{
				playerStyleController.RestoreBoneTexture("L_Weapon");
			}
			else
			{
				ht.Add("L_Weapon",w.L_Weapon);
			}
			PlayerInfo.weaponHas["L_Weapon"]=w.L_Weapon;
		}
		if(w.R_Weapon!="0"&&w.R_Weapon!=null)
		{
			if(isClear||Manager.Player.Bones["R_Weapon"]==w.R_Weapon)
			{
				playerStyleController.RestoreBoneTexture("R_Weapon");
			}
			else
			{
				ht.Add("R_Weapon",w.R_Weapon);
			}
			PlayerInfo.weaponHas["R_Weapon"]=w.R_Weapon;
		}
		if(!isClear)
		{
			playerStyleController.SwapTexture(null,ht);
		}
	}
	/// <summary>
	/// Applies the same restore-or-queue rule as CheckWeaponAvartar slot by slot, sends the queued
	/// table as SwapTexture's first argument, and records each slot in PlayerInfo.equipmentHas.
	/// </summary>
	void CheckEquipmentAvartar(Equipment e,bool isClear)
	{
		//初始化Hashtable
		Hashtable ht = new Hashtable();
		
		if(e.Halo!="0"&&e.Halo!=null)
		{
			if(isClear||Manager.Player.Bones["Halo"]==e.Halo)
			{
				playerStyleController.RestoreBoneTexture("Halo");
			}
			else
			{
				ht.Add("Halo",e.Halo);
			}
			PlayerInfo.equipmentHas["Halo"]=e.Halo;
		}
		if(e.Body!="0"&&e.Body!=null)
		{
			if(isClear||Manager.Player.Bones["Body"]==e.Body)
			{
				playerStyleController.RestoreBoneTexture("Body");
			}
			else
			{
				ht.Add("Body",e.Body);
			}
			PlayerInfo.equipmentHas["Body"]=e.Body;
		}
		if(e.Tail!="0"&&e.Tail!=null)
		{
			if(isClear||Manager.Player.Bones["Tail"]==e.Tail)
			{
				playerStyleController.RestoreBoneTexture("Tail");
			}
			else
			{
				ht.Add("Tail",e.Tail);
			}
			PlayerInfo.equipmentHas["Tail"]=e.Tail;
		}
		if(e.L_Wing!="0"&&e.L_Wing!=null)
		{
			if(isClear||Manager.Player.Bones["L_Wing"]==e.L_Wing)
			{
				playerStyleController.RestoreBoneTexture("L_Wing");
			}
			else
			{
				ht.Add("L_Wing",e.L_Wing);
			}
			PlayerInfo.equipmentHas["L_Wing"]=e.L_Wing;
		}
		if(e.R_Wing!="0"&&e.R_Wing!=null)
		{
			if(isClear||Manager.Player.Bones["R_Wing"]==e.R_Wing)
			{
				playerStyleController.RestoreBoneTexture("R_Wing");
			}
			else
			{
				ht.Add("R_Wing",e.R_Wing);
			}
			PlayerInfo.equipmentHas["R_Wing"]=e.R_Wing;
		}
		if(e.Necklace_B!="0"&&e.Necklace_B!=null)
		{
			if(isClear||Manager.Player.Bones["Necklace_B"]==e.Necklace_B)
			{
				playerStyleController.RestoreBoneTexture("Necklace_B");
			}
			else
			{
				ht.Add("Necklace_B",e.Necklace_B);
			}
			PlayerInfo.equipmentHas["Necklace_B"]=e.Necklace_B;
		}
		if(e.L_Leg!="0"&&e.L_Leg!=null)
		{
			if(isClear||Manager.Player.Bones["L_Leg"]==e.L_Leg)
			{
				playerStyleController.RestoreBoneTexture("L_Leg");
			}
			else
			{
				ht.Add("L_Leg",e.L_Leg);
			}
			PlayerInfo.equipmentHas["L_Leg"]=e.L_Leg;
		}
		if(e.R_Leg!="0"&&e.R_Leg!=null)
		{
			if(isClear||Manager.Player.Bones["R_Leg"]==e.R_Leg)
			{
				playerStyleController.RestoreBoneTexture("R_Leg");
			}
			else
			{
				ht.Add("R_Leg",e.R_Leg);
			}
			PlayerInfo.equipmentHas["R_Leg"]=e.R_Leg;
		}
		if(e.Back!="0"&&e.Back!=null)
		{
			if(isClear||Manager.Player.Bones["Back"]==e.Back)
			{
				playerStyleController.RestoreBoneTexture("Back");
			}
			else
			{
				ht.Add("Back",e.Back);
			}
			PlayerInfo.equipmentHas["Back"]=e.Back;
		}
		if(e.Face!="0"&&e.Face!=null)
		{
			if(isClear||Manager.Player.Bones["Face"]==e.Face)
			{
				playerStyleController.RestoreBoneTexture("Face");
			}
			else
			{
				ht.Add("Face",e.Face);
			}
			PlayerInfo.equipmentHas["Face"]=e.Face;
		}
		if(e.Helm!="0"&&e.Helm!=null)
		{
			if(isClear||Manager.Player.Bones["Helm"]==e.Helm)
			{
				playerStyleController.RestoreBoneTexture("Helm");
			}
			else
			{
				ht.Add("Helm",e.Helm);
			}
			PlayerInfo.equipmentHas["Helm"]=e.Helm;
		}
		if(e.Helm_Back!="0"&&e.Helm_Back!=null)
		{
			if(isClear||Manager.Player.Bones["Helm_Back"]==e.Helm_Back)
			{
				playerStyleController.RestoreBoneTexture("Helm_Back");
			}
			else
			{
				ht.Add("Helm_Back",e.Helm_Back);
			}
			PlayerInfo.equipmentHas["Helm_Back"]=e.Helm_Back;
		}
		if(e.Body_L_Arm!="0"&&e.Body_L_Arm!=null)
		{
			if(isClear||Manager.Player.Bones["Body_L_Arm"]==e.Body_L_Arm)
			{
				playerStyleController.RestoreBoneTexture("Body_L_Arm");
			}
			else
			{
				ht.Add("Body_L_Arm",e.Body_L_Arm);
			}
			PlayerInfo.equipmentHas["Body_L_Arm"]=e.Body_L_Arm;
		}
		if(e.L_Hand!="0"&&e.L_Hand!=null)
		{
			if(isClear||Manager.Player.Bones["L_Hand"]==e.L_Hand)
			{
				playerStyleController.RestoreBoneTexture("L_Hand");
			}
			else
			{
				ht.Add("L_Hand",e.L_Hand);
			}
			PlayerInfo.equipmentHas["L_Hand"]=e.L_Hand;
		}
		if(e.Body_R_Arm!="0"&&e.Body_R_Arm!=null)
		{
			if(isClear||Manager.Player.Bones["Body_R_Arm"]==e.Body_R_Arm)
			{
				playerStyleController.RestoreBoneTexture("Body_R_Arm");
			}
			else
			{
				ht.Add("Body_R_Arm",e.Body_R_Arm);
			}
			PlayerInfo.equipmentHas["Body_R_Arm"]=e.Body_R_Arm;
		}
		if(e.R_Hand!="0"&&e.R_Hand!=null)
		{
			if(isClear||Manager.Player.Bones["R_Hand"]==e.R_Hand)
			{
				playerStyleController.RestoreBoneTexture("R_Hand");
			}
			else
			{
				ht.Add("R_Hand",e.R_Hand);
			}
			PlayerInfo.equipmentHas["R_Hand"]=e.R_Hand;
		}
		if(e.Bone!="0"&&e.Bone!=null)
		{
			if(isClear||Manager.Player.Bones["Bone"]==e.Bone)
			{
				playerStyleController.RestoreBoneTexture("Bone");
			}
			else
			{
				ht.Add("Bone",e.Bone);
			}
			PlayerInfo.equipmentHas["Bone"]=e.Bone;
		}
		if(!isClear)
		{
			playerStyleController.SwapTexture(ht,null);
		}
		
		
	}
	/// <summary>
	/// Clip names follow ForM_type_suffix. A clear uses type 1 and crossfades at once, for example
	/// "M_1_I". Otherwise the weapon's type is used, for example "F_3_I", and a coroutine retries
	/// the crossfade, started only while the cached controller still exists.
	/// </summary>
	void CheckAnimation(Weapon w,string ss,bool isClear,string ForM)
	{
		if(isClear)
		{
				animationName=ForM+"_1_"+ss;
				playerStyleController.playerstyle.CrossFade(animationName,0.1f);
		}
		else
		{
			animationName=ForM+"_"+w.WeaponType.ToString()+"_"+ss;
				if(playerStyleController)
				{
					StartCoroutine(DelayPlayAnimation());
				}
		}
	}
	/// <summary>
	/// Waits one frame, crossfades over 0.1 s, and repeats until the clip reports playing; if the
	/// clip never starts, it retries every frame. It reads the shared fields, so a newer model or
	/// clip name takes over.
	/// </summary>
	private IEnumerator DelayPlayAnimation()
    {
        while (!playerStyleController.playerstyle.IsPlaying(animationName))
        {
            yield return 1;
			playerStyleController.playerstyle.CrossFade(animationName,0.1f);
			
        }
		
    }
	/// <summary>
	/// Fills the default texture tables once, using the "Root" key in _e as the marker, so later
	/// calls do nothing. Hashtable.Add throws on an existing key, so _e must not already hold any
	/// of these keys without "Root", and _w must not hold either weapon key.
	/// </summary>
	public static void InitialAvartarHas(Hashtable _w,Hashtable _e)
	{
		if(!_e.ContainsKey("Root"))
		{
			_e.Add("Root",string.Empty);
			_e.Add("Bonce",string.Empty);
			_e.Add("Halo","Tex_Char_Empty_D");
			_e.Add("Body","Tex_Char_Armor01_Body");
			_e.Add("L_Wing","Tex_Char_Empty_D");
			_e.Add("R_Wing","Tex_Char_Empty_D");
			_e.Add("Necklace_B","Tex_Char_Armor01_Necklace");
			_e.Add("Tail","Tex_Char_Empty_D");
			_e.Add("L_Leg","Tex_Char_Armor01_Leg");
			_e.Add("R_Leg","Tex_Char_Armor01_Leg");
			_e.Add("Back","Tex_Char_Empty_D");
			_e.Add("Face","Tex_Char_Armor01_Face_01");
			_e.Add("Helm","Tex_Char_Armor01_Head_01");
			_e.Add("Helm_Back","Tex_Char_Armor01_Head_02");
			_e.Add("Body_L_Arm","Tex_Char_Armor01_Body_L_Arm");
			_e.Add("L_Hand","Tex_Char_Armor01_L_Hand");
			_w.Add("L_Weapon","Tex_Weapon_Axe01_D");
			_e.Add("Body_R_Arm","Tex_Char_Armor01_Body_R_Arm");
			_e.Add("R_Hand","Tex_Char_Armor01_R_Hand");
			_w.Add("R_Weapon","Tex_Char_Empty_RH_D");
			_e.Add("Bone","Tex_Char_Empty_D");
		}
		
		
		
	}
	/// <summary>
	/// Sums colorID and level over non-null items and buckets each sum: color ≤20→0, 21–32→1,
	/// 33–45→2, above→3; level ≤40→0, 41–70→1, 71–110→2, above→3. A 0 in either bucket gives an
	/// empty string, while colors 35 and levels 80 give "B_2_2".
	/// </summary>
	public static string GetParticalString(List<StorageItem> listWear)
	{
		string s=string.Empty;
		int totalColor=0;
		int totalLevel=0;
		foreach(StorageItem si in listWear)
		{
			if(si!=null)
			{
				totalColor+=si.colorID;
				totalLevel+=si.level;
			}
		}
		if(totalColor<=20)
		{
			totalColor=0;
		}
		else if(totalColor>20&&totalColor<=32)
		{
			totalColor=1;
		}
		else if(totalColor>32&&totalColor<=45)
		{
			totalColor=2;
		}
		else
		{
			totalColor=3;
		}
		
		if(totalLevel<=40)
		{
			totalLevel=0;
		}
		else if(totalLevel>40&&totalLevel<=70)
		{
			totalLevel=1;
		}
		else if(totalLevel>70&&totalLevel<=110)
		{
			totalLevel=2;
		}
		else
		{
			totalLevel=3;
		}
		if(totalColor==0||totalLevel==0)
		{
			s=string.Empty;
		}
		else
		{
        	s="B_"+totalColor.ToString()+"_"+totalLevel.ToString();
		}
		return s;
		
	}
	/// <summary>
	/// Returns the unbucketed colorID sum that GetParticalString starts from; null items are
	/// skipped and an empty list gives 0.
	/// </summary>
	public static int GetTotalColor(List<StorageItem> listWear)
	{
		 int totalColor=0;
		
		foreach(StorageItem si in listWear)
		{
			if(si!=null)
			{
				totalColor+=si.colorID;
				
			}
		}
		return totalColor;
	}
	public static int GetTotalLevel(List<StorageItem> listWear)
	{
		
		int totalLevel=0;
		foreach(StorageItem si in listWear)
		{
			if(si!=null)
			{
				totalLevel+=si.level;
			}
		}
		return totalLevel;
	}
}
