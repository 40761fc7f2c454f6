/*
 * Shows one reward slot in an NGUI list: Reset takes a reward type name, an id string and an image
 * choice, finds the matching record in the GetInfosFromWebServer lists, sets the icon sprite and
 * background, and fills a StorageItem with that record's name, description and stats. Clicking the
 * slot passes that StorageItem to Tips.Show. Start hides the slot at first, and each Reset call
 * replaces the whole StorageItem, so nothing from an earlier reward carries over except the sprite
 * name when no match is found.
 */
using UnityEngine;
using System.Collections.Generic;
using DB.Model;
public class FBItem : MonoBehaviour {
    public UISlicedSprite IconBackGO;
    public UIFilledSprite UIIco;
    public UILabel UIlabel;
    /// <summary>
    /// Starts as an empty item, so a click that comes before any Reset still gives Tips.Show an
    /// object to display.
    /// </summary>
    private StorageItem _StorageItem=new StorageItem();
    private static Dictionary<string, int> ud ;
    void Start() {
        IconBackGO.enabled = true;
        // The icon is hidden by a zero scale; the MakePixelPerfect call in each Reset branch
        // resizes it to the sprite.
        UIIco.transform.localScale = Vector3.zero;
        IconBackGO.enabled = false;
        UIlabel.text = string.Empty;
        // The handler reads the _StorageItem field at click time, not when Start runs, so it
        // always shows the item from the latest Reset.
        UIEventListener.Get(gameObject).onClick = (go) => {
            Tips.Show(_StorageItem);
        };
    }
    /// <summary>
    /// The type must be one of the case strings below; any other value leaves the background on,
    /// the label empty and the item blank. Only reward[0] is read, as the id or amount, and img is
    /// used only for Gold.
    /// </summary>
    public void Reset(string type,string[] reward,int img )
    {
        // A fresh object each call means fields set by an earlier type, such as Damage from a
        // Weapon, never leak into the next reward.
        _StorageItem = new StorageItem();
        IconBackGO.enabled = true;
        // Throws if reward is empty or reward[0] is not a whole number; surrounding spaces are
        // allowed, so " 500 " gives 500.
        int rewardid=int.Parse(reward[0].Trim());
        UIlabel.text = string.Empty;
        switch (type)
        {
            case "Gold":
                IconBackGO.enabled = false;
                // For gold, img picks one of three icons (3, 2 or 1); any other value keeps
                // whatever sprite the slot showed before.
                if (img == 3)
                {
                    UIIco.spriteName = "I_O_GLS";
                }
                else if(img == 2)
                {
                   UIIco.spriteName = "I_O_G";
                }else if (img == 1)
                {
                   UIIco.spriteName = "I_O_GL";
                }
                UIIco.MakePixelPerfect();
                _StorageItem.Source = "Gold";
                // Here rewardid is the gold amount, so 500 gives the localized gold label followed
                // by ":500".
                _StorageItem.name = MLocalization.instance.LocalizeByValue("金币") + ":" + rewardid;
                _StorageItem.storagType = StorageType.Other;
                break;
            case "Equip":
                 int colorid = 0;
                // Equipment and weapons keep the background on and tint it with the color of their
                // item color record.
                Equipment e = GetInfosFromWebServer.equipment.Find(p => p.ID == rewardid);
                UIIco.spriteName = e.IconName;
                colorid = e.AllItemColorID.Value;
                AllItemColor allItem = GetInfosFromWebServer.allItemColor.Find(p => p.ID == colorid);
                // The tint is stored as "R&G&B", e.g. "255&128&0", which becomes
                // Color32(255,128,0,255); each part must parse as a byte from 0 to 255, or
                // byte.Parse throws.
                string[] color = allItem.IconBackGroundColorTint.ToString().Split('&');
                IconBackGO.color = new Color32(byte.Parse(color[0]), byte.Parse(color[1]), byte.Parse(color[2]), 255);
                UIIco.MakePixelPerfect();
                _StorageItem.Source = "shop";
                _StorageItem.storagType = StorageType.Equipment;
                _StorageItem.unlockLevel = (int)e.UnLockLevel.Value;
                _StorageItem.W_E_Type = e.EquipmentType.Value;
				// Turns the equipment type value into its text, parses that back to an int and
				// converts it to the matching EquipmentType member.
				_StorageItem.eType = (EquipmentType)System.Enum.ToObject(typeof(EquipmentType), int.Parse(e.EquipmentType.ToString())); 
				// Both level and unlockLevel take the record's unlock level.
				_StorageItem.level = (int)e.UnLockLevel.Value;
                _StorageItem.colorID = e.AllItemColorID.Value;
                _StorageItem.name = e.EquipName;
                _StorageItem.Description = e.Description;
                _StorageItem.Dexterity = (int)e.Dexterity.Value;
                _StorageItem.EffectiveTime = (int)e.EffectiveTime.Value;
                _StorageItem.Luck =(int)e.Luck.Value;
                _StorageItem.Meltable = e.Meltable.Value;
                _StorageItem.PowerUpAble = e.PowerUpAble.Value;
                _StorageItem.Strength = (int)e.Strength.Value;
                _StorageItem.Vitality =(int)e.Vitality.Value;
                // Equipment fills Defence, while the Weapon branch fills Damage instead.
                _StorageItem.Defence =(float)e.Defense.Value;
                _StorageItem.ID_type = e.ID;
                break;
            case "Weapon":
                int colorid2 = 0;
                Weapon w = GetInfosFromWebServer.weapon.Find(p => p.ID == rewardid);
                UIIco.spriteName = w.IconName;
                colorid2 = w.AllItemColorID;
                AllItemColor allItem2 = GetInfosFromWebServer.allItemColor.Find(p => p.ID == colorid2);
                string[] color2 = allItem2.IconBackGroundColorTint.ToString().Split('&');
                IconBackGO.color = new Color32(byte.Parse(color2[0]), byte.Parse(color2[1]), byte.Parse(color2[2]), 255);
                UIIco.MakePixelPerfect();
                _StorageItem.Source = "shop";
                _StorageItem.storagType = StorageType.Weapon;
                _StorageItem.unlockLevel = (int)w.UnLockLevel;
                // Every weapon gets the Weapon category, and its own WeaponType goes into
                // W_E_Type.
                _StorageItem.eType = EquipmentType.Weapon;
                _StorageItem.W_E_Type = w.WeaponType;
                _StorageItem.colorID = w.AllItemColorID;
                _StorageItem.name = w.WeaponName;
                _StorageItem.Description = w.Description;
                _StorageItem.Dexterity = (int)w.Dexterity;
                _StorageItem.EffectiveTime = w.EffectiveTime.Value;
                _StorageItem.Luck =(int)w.Luck;
                _StorageItem.Meltable =w.Meltable.Value;
                _StorageItem.PowerUpAble = w.PowerUpAble.Value;
                _StorageItem.Strength = (int)w.Strength;
                _StorageItem.Vitality =(int)w.Vitality;
                _StorageItem.Damage =(float)w.Damage;
                _StorageItem.ID_type = w.ID;
                break;
            // This case and each one after it hide the background, search their list in order,
            // stop at the first record with the matching ID, and fill the item only if such a
            // record was found; with no match the item stays blank and the icon keeps its previous
            // sprite.
            case "PowerUpStone":
                IconBackGO.enabled = false;
                PowerUpStone ps=null;
                for (int i = 0; i < GetInfosFromWebServer.powerUpStone.Count; i++)
                {
                    if (GetInfosFromWebServer.powerUpStone[i].ID == rewardid)
                    {
                        ps = GetInfosFromWebServer.powerUpStone[i];
                        UIIco.spriteName = GetInfosFromWebServer.powerUpStone[i].IconName;
                        break;
                    }
                }
                UIIco.MakePixelPerfect();
                if (ps != null)
                {
                    _StorageItem.Source="shop";
                    _StorageItem.storagType=StorageType.PowerUpStone;
                    _StorageItem.name=ps.Name;
                    _StorageItem.Meltable = ps.Meltable.Value;
                    _StorageItem.PowerUpAble = ps.PowerUpAble.Value;
                    _StorageItem.Description = ps.Description;
                    _StorageItem.ID_type = ps.ID;
                    // The four base stats are set to zero here.
                    _StorageItem.Strength = 0;
                    _StorageItem.Dexterity = 0;
                    _StorageItem.Vitality = 0;
					_StorageItem.Luck = 0;
                }
                break;
            case "Gemstone":
                IconBackGO.enabled = false;
                DB.Model.GemStone gs = null;
                for (int i = 0; i < GetInfosFromWebServer.gemStone.Count; i++)
                {
                    if (GetInfosFromWebServer.gemStone[i].ID == rewardid)
                    {
                        gs = GetInfosFromWebServer.gemStone[i];
                        UIIco.spriteName = GetInfosFromWebServer.gemStone[i].IconName;
                        break;
                    }
                }
                UIIco.MakePixelPerfect();
                if (gs != null)
                {
                    _StorageItem.Source = "shop";
                    _StorageItem.storagType = StorageType.Stone;
                    _StorageItem.name = gs.GenStoneName;
                    _StorageItem.Meltable = gs.Meltable.Value;
                    _StorageItem.Luck =(int)gs.Luck.Value;
                    _StorageItem.Strength =(int)gs.Strength.Value;
                    _StorageItem.Dexterity =(int)gs.Dexterity.Value;
                    _StorageItem.PowerUpAble = gs.PowerUpAble.Value;
                    _StorageItem.Vitality =(int)gs.Vitality.Value;
                    _StorageItem.Description = gs.Description;
                    _StorageItem.ID_type = gs.ID;
                }
                break;
            case "LuckCharm":
                IconBackGO.enabled = false;
                DB.Model.LuckCharm lk = null;
                for (int i = 0; i < GetInfosFromWebServer.luckCharm.Count; i++)
                {
                    if (GetInfosFromWebServer.luckCharm[i].ID == rewardid)
                    {
                        UIIco.spriteName = GetInfosFromWebServer.luckCharm[i].IconName;
                        lk = GetInfosFromWebServer.luckCharm[i];
                        break;
                    }
                }
                UIIco.MakePixelPerfect();
                if (lk != null)
                {
                    _StorageItem.Source = "shop";
                    _StorageItem.storagType = StorageType.LuckCharm;
                    _StorageItem.name = lk.LuckCharmName;
                    _StorageItem.Meltable = lk.Meltable.Value;
                    _StorageItem.PowerUpAble = lk.PowerUpAble.Value;
                    _StorageItem.Description = lk.Description;
                    _StorageItem.ID_type = lk.ID;
                }
                break;
            case "FunctionalProps":
                IconBackGO.enabled = false;
                FunctionalProps fp = null;
                for (int i = 0; i < GetInfosFromWebServer.functionalProps.Count; i++)
                {
                    if (GetInfosFromWebServer.functionalProps[i].ID == rewardid)
                    {
                        UIIco.spriteName = GetInfosFromWebServer.functionalProps[i].IconName;
                        fp = GetInfosFromWebServer.functionalProps[i];
                        break;
                    }
                }
                UIIco.MakePixelPerfect();
                if (fp != null)
                {
                    _StorageItem.Source = "shop";
                    // The functional prop with ID 2 is stored as CombinWater; every other
                    // functional prop is stored as FunctionalProps.
                    if (fp.ID != 2)
                        _StorageItem.storagType = StorageType.FunctionalProps;
                    else
                    {
                        _StorageItem.storagType = StorageType.CombinWater;
                    }
                    _StorageItem.name = fp.FunctionalPropsName;
                    _StorageItem.Meltable = fp.Meltable;
                    _StorageItem.PowerUpAble = fp.PowerUpAble;
                    _StorageItem.Description = fp.Description;
                    _StorageItem.ID_type = fp.ID;
                }
                break;
            case "SpecialProps":
                IconBackGO.enabled = false;
                SpecialProps sp = null;
                for (int i = 0; i < GetInfosFromWebServer.specialProps.Count; i++)
                {
                    if (GetInfosFromWebServer.specialProps[i].ID == rewardid)
                    {
                        UIIco.spriteName = GetInfosFromWebServer.specialProps[i].IconName;
                        sp = GetInfosFromWebServer.specialProps[i];
                        break;
                    }
                }
                UIIco.MakePixelPerfect();
                if (sp != null)
                {
                    _StorageItem.Source = "shop";
                    _StorageItem.storagType = StorageType.SpecialProps;
                    _StorageItem.name = sp.SpecialPropsName;
                    _StorageItem.Meltable = sp.Meltable.Value;
                    _StorageItem.PowerUpAble = sp.PowerUpAble.Value;
                    _StorageItem.Description = sp.Description;
                    _StorageItem.ID_type = sp.ID;
                }
                break;
            case "UrberStone":
                IconBackGO.enabled = false;
                UrberStone u = null;
                for (int i = 0; i < GetInfosFromWebServer.urberStone.Count; i++)
                {
                    if (GetInfosFromWebServer.urberStone[i].ID == rewardid)
                    {
                        UIIco.spriteName = GetInfosFromWebServer.urberStone[i].IconName;
                        u = GetInfosFromWebServer.urberStone[i];
                        break;
                    }
                }
                UIIco.MakePixelPerfect();
                if (u != null)
                {
                    _StorageItem.Source = "shop";
                    // Urber stones are stored as CombinSton and are the only non-weapon reward
                    // here that fills the combat fields.
                    _StorageItem.storagType = StorageType.CombinSton;
                    _StorageItem.name = u.UrberStoneName;
                    _StorageItem.Meltable = u.Meltable.Value;
                    _StorageItem.Description = u.Description;
                    _StorageItem.ID_type = u.ID;
                    _StorageItem.Luck=(int)u.Luck.Value;
                    _StorageItem.Strength=(int)u.Strength.Value;
                    _StorageItem.Dexterity=(int)u.Dexterity.Value;
                    // The damage value is cast to int before it is stored in the Damage field.
                    _StorageItem.Damage=(int)u.Damage.Value;
                    _StorageItem.PowerUpAble=u.PowerUpAble.Value;
                    _StorageItem.Vitality=(int)u.Vitality.Value;
                    _StorageItem.Drain=(float)u.Drain.Value;
                    _StorageItem.CriticalDamagePlus=(float)u.CriticalDamagePlus.Value;
                    _StorageItem.CriticalRatePlus=(float)u.CriticalRatePlus.Value;
                    _StorageItem.AbsorbsDamage=(float)u.AbsorbsDamage.Value;
               }
                break;
        }
    }
}
