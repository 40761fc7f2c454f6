/// <summary>
/// Slot values run 0 to 10, followed by All (11) and Other (12).
/// </summary>
public enum EquipmentType
{
    Weapon = 0,
    HelMet = 1,
    Cloth = 2,
    HandGuard = 3,
    Shoes = 4,
    Ring = 5,
    Necklace = 6,
    Ornament = 7,
    WeddingRing = 8,//婚戒
    Fashion = 9,//时装
    SecondWeapon = 10,//副武器
    All = 11,//全部
    Other = 12//其他
}
