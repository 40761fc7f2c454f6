/*
 * A shop or inventory cell that shows an item icon and its quantity. The static GetItem builds a
 * StorageItem from a category string and an id: it finds the matching record in the matching
 * GetInfosFromWebServer list and copies its fields across. SetItem fills the cell from an
 * SSimpleThing and adds a click handler that shows Tips for the item.
 */
using UnityEngine;
using DB.Model;

public class SimpleThing : MonoBehaviour, IGameItem<SSimpleThing>
{
    public UILabel mount;
    public UISprite icon;

    private StorageItem _item;
    private int _mount;

    /// <summary>
    /// Every result has Source set to "shop" and ID_type set to the id. A strType that matches no
    /// case returns an item with only those two fields set.
    /// </summary>
    public static StorageItem GetItem(string strType,int typeId)
    {
        StorageItem item = new StorageItem();
        item.ID_type = typeId;
        item.Source = "shop";
        switch (strType)
        {
            // The SpecialProps, LuckCharm and UrberStone branches don't set item.type, so it keeps
            // whatever value StorageItem starts with.
            case "SpecialProps":
                item.storagType = StorageType.SpecialProps;
                DB.Model.SpecialProps specProps = GetInfosFromWebServer.specialProps.Find(r => r.ID == typeId);
                item.name = specProps.SpecialPropsName;
                item.Meltable = specProps.Meltable.Value;
                item.spriteName = specProps.IconName;
                item.Description = specProps.Description;
                item.Price = (int)specProps.GoldPrice.Value;
                break;
            // The case label is spelled "GenStone", so callers must pass exactly that string to
            // get a gem stone.
            case "GenStone":
                item.type = ItemType.GemStone;
                item.storagType = StorageType.GemStone;
                DB.Model.GemStone gemStone = GetInfosFromWebServer.gemStone.Find(r => r.ID == typeId);
                item.name = gemStone.GenStoneName;
                item.Meltable = gemStone.Meltable.Value;
                // smeltRate comes from MeltingRate here, but from PlusRate in the luck-charm
                // branch.
                item.smeltRate = (float)gemStone.MeltingRate.Value;
                item.spriteName = gemStone.IconName;
                item.Price = (int)gemStone.GoldPrice.Value;
                item.Strength = gemStone.Strength.Value;
                item.Dexterity = gemStone.Dexterity.Value;
                item.Vitality = gemStone.Vitality.Value;
                item.Luck = gemStone.Luck.Value;
                item.Description = gemStone.Description;
                break;
            case "PowerUpStone":
                item.type = ItemType.PowerUpStone;
                item.storagType = StorageType.PowerUpStone;
                DB.Model.PowerUpStone powerUpStone = GetInfosFromWebServer.powerUpStone.Find(r => r.ID == typeId);
                item.name = powerUpStone.Name;
                item.Meltable = powerUpStone.Meltable.Value;
                item.smeltRate = (float)powerUpStone.MeltingRate.Value;
                item.spriteName = powerUpStone.IconName;
                item.level = powerUpStone.PowerUpStoneLevel.Value;
                item.Description = powerUpStone.Description;
                item.Price = (int)powerUpStone.GoldPrice.Value;
                break;
            case "LuckCharm":
                item.storagType = StorageType.LuckCharm;
                DB.Model.LuckCharm luckCharm = GetInfosFromWebServer.luckCharm.Find(r => r.ID == typeId);
                item.name = luckCharm.LuckCharmName;
                item.Meltable = luckCharm.Meltable.Value;
                item.smeltRate = (float)luckCharm.PlusRate.Value;
                item.spriteName = luckCharm.IconName;
                item.Description = luckCharm.Description;
                item.Price = (int)luckCharm.GoldPrice.Value;
                break;
            case "FunctionalProps":
                // Functional prop id 2 is typed CombinWater; every other functional id is typed
                // FunctionalProps. Both share the same storage type and lookup.
                if (typeId == 2)
                {
                    item.type = ItemType.CombinWater;
                }
                else
                {
                    item.type = ItemType.FunctionalProps;
                }
                item.storagType = StorageType.FunctionalProps;
                DB.Model.FunctionalProps functionalProp = GetInfosFromWebServer.functionalProps.Find(r => r.ID == typeId);
                item.name = functionalProp.FunctionalPropsName;
                item.Meltable = functionalProp.Meltable;
                item.spriteName = functionalProp.IconName;
                item.Description = functionalProp.Description;
                item.Price = (int)functionalProp.GoldPrice.Value;
                break ;
            case "UrberStone":
                item.storagType = StorageType.CombinSton;
                DB.Model.UrberStone combinStone = GetInfosFromWebServer.urberStone.Find(r => r.ID == typeId);
                item.name = combinStone.UrberStoneName;
                item.Meltable = combinStone.Meltable.Value;
                item.smeltRate = (float)combinStone.MeltingRate.Value;
                item.spriteName = combinStone.IconName;
                item.Price = (int)combinStone.GoldPrice.Value;
                item.Strength = (int)combinStone.Strength.Value;
                item.Dexterity = (int)combinStone.Dexterity.Value;
                item.Vitality = (int)combinStone.Vitality.Value;
                item.Luck = (int)combinStone.Luck.Value;
                item.Damage = (int)combinStone.Damage.Value;
                // These four use += on a freshly made item, so each adds the stone's value to
                // whatever the StorageItem constructor sets them to.
                item.CriticalDamagePlus += (float)combinStone.CriticalDamagePlus.Value;
                item.CriticalRatePlus += (float)combinStone.CriticalRatePlus.Value;
                item.Drain += (float)combinStone.Drain.Value;
                item.AbsorbsDamage += (float)combinStone.AbsorbsDamage.Value;
                item.Description = combinStone.Description;
                break;
        }
        return item;
    }

    public StorageItem Item
    {
        get { return _item; }
        set { _item = value; }
    }

    /// <summary>
    /// The setter also updates the label, so 5 shows as "*5".
    /// </summary>
    public int Mount
    {
        get
        {
            return _mount;
        }
        set
        {
            _mount = value;
            mount.text = "*" + _mount;
        }
    }

    public void SetItem(SSimpleThing thing)
    {
        Item = thing.Item;
        Mount = thing.Mount;
        icon.spriteName = thing.Item.spriteName;
        icon.MakePixelPerfect();
        // The handler is added with +=, so each SetItem call on the same cell adds another
        // handler. The handler reads Item when clicked, so it shows the item current at that
        // moment.
        UIEventListener.Get(gameObject).onClick += delegate(GameObject obj)
        {
            Tips.Show(Item);
        };
    }

    public void OnCentextMenu(Vector3 vec3)
    {
    }
}

/// <summary>
/// The data SetItem copies into the cell.
/// </summary>
public struct SSimpleThing
{
    public StorageItem Item { get; set; }
    public int Mount { get; set; }
}
