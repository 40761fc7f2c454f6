/*
 * A list entry for one goods category. SetItem labels the entry with a localized name taken from
 * either its weapon type or its equipment type, and makes a click ask ProductsController to show
 * products filtered by that type. It also attaches the entry's checkbox to the shared type grid,
 * so NGUI treats every checkbox under that grid as one radio group.
 */
using UnityEngine;
using DB.Model;

public class GoodType : MonoBehaviour,IGameItem<SGoodType> {

    public UILabel typeName;
    public UICheckbox mRadioButton;

    public string TypeName
    {
        get
        {
            return typeName.text;
        }
        set
        {
            typeName.text = value;
        }
    }


    //------------------------------------------------------------------------
    public void SetItem(SGoodType item)
    {
        // Only Equip and Equip_Other get a label and a click handler; any other ItemType leaves
        // the label and any earlier handler as they were.
        switch (item.ItemType)
        {
            case ItemType.Equip:
                typeName.text = GetTypeNameByWeaponType(item.WeaponType);
                // The handler is assigned with =, not +=, so calling SetItem again replaces it
                // instead of stacking. The lambda captures its own copy of the struct, so later
                // changes to the caller's value don't reach it.
                UIEventListener.Get(this.gameObject).onClick = delegate(GameObject obj)
                {
                    this.WeaponTypeClick(item.WeaponType);
                    print("Im weapon");
                };
                break;
            case ItemType.Equip_Other:
                typeName.text = GetTypeNameByEquipType(item.EquipType);
                UIEventListener.Get(this.gameObject).onClick = delegate(GameObject obj)
                {
                    this.EquipTypeClick(item.EquipType);
                    print("Im equip");
                };
                break;
        }
        // Every entry points at the same grid transform, so selecting one category unchecks the
        // others.
        mRadioButton.radioButtonRoot = CartMenusController.mIns.typeUIGrid.transform;
    }
    //------------------------------------------------------------------------
    public void WeaponTypeClick(WeaponType weaponType)
    {
        // Only the weapon field is filled; ItemType and EquipType stay at their default enum
        // values.
        SGoodType temp = new SGoodType();
        temp.WeaponType = weaponType;
        ProductsController.mIns.Show(SelectType.Weapon, temp,null);
    }
    //------------------------------------------------------------------------
    public void EquipTypeClick(EquipmentType equipType)
    {
        SGoodType temp = new SGoodType();
        temp.EquipType = equipType;
        ProductsController.mIns.Show(SelectType.Equip,temp,null);
    }
    #region private function
    //------------------------------------------------------------------------
    public string GetTypeNameByWeaponType(WeaponType weaponType)
    {
        // The source-language text is passed through Local to get the displayed name; unmapped
        // values give an empty label, which is not localized.
        switch (weaponType)
        {
            case WeaponType.Axe:
                return Local("斧头");
            case WeaponType.Arrow:
                return Local("弓箭");
            case WeaponType.Cane:
                return Local("法杖");
            case WeaponType.Thrown:
                return Local("投掷");
            case WeaponType.All:
                return Local("全部");
            default:
                return string.Empty;
        }
    }
    //------------------------------------------------------------------------
    public string GetTypeNameByEquipType(EquipmentType equipType)
    {
        switch (equipType)
        {
            case EquipmentType.HelMet:
                return Local("头盔");
            case EquipmentType.Cloth:
                return Local("衣服");
            case EquipmentType.HandGuard:
                return Local("护腕");
            case EquipmentType.Shoes:
                return Local("鞋子");
            case EquipmentType.Ring:
                return Local("戒指");
            case EquipmentType.Necklace:
                return Local("项链");
            case EquipmentType.Ornament:
                return Local("饰品");
            case EquipmentType.WeddingRing:
                return Local("婚戒");
            case EquipmentType.Fashion:
                return Local("时装");
            case EquipmentType.SecondWeapon:
                return Local("副手");
            case EquipmentType.All:
                return Local("全部");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The translation is looked up by its source text, not by a separate key.
    /// </summary>
    public string Local(string str)
    {
        return MLocalization.instance.LocalizeByValue(str);
    }
    #endregion

    public void OnCentextMenu(Vector3 vec3) { }
}

/// <summary>
/// The filter passed around; ItemType decides whether EquipType or WeaponType is the one that
/// matters.
/// </summary>
public struct SGoodType
{
    public ItemType ItemType { get; set; }
    public EquipmentType EquipType { get; set; }
    public WeaponType WeaponType { get; set; }
}
