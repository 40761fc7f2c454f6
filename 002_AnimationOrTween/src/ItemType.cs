/// <summary>
/// Values 0 to 9 are the original kinds; newer kinds continue from 10.
/// </summary>
public enum ItemType
{
    Equip = 0,
    Equip_Other = 1,
    CombinWater = 2,
    PowerUpStone = 3,
    GemStone = 4,
    ExplorsionSton = 5,
    CombinSton = 6,
    LuckCharm = 7,
    All = 8,
    Other = 9,
    //新物品
    /// <summary>
    /// 加成道具
    /// </summary>
    BonusProps = 10,
    /// <summary>
    /// 特殊道具
    /// </summary>
    SpecialProps = 11,
    /// <summary>
    /// 金币
    /// </summary>
    Gold = 12,
    /// <summary>
    /// 钻石
    /// </summary>
    Diamond = 13,
    /// <summary>
    /// 功能性道具
    /// </summary>
    FunctionalProps = 14
}
