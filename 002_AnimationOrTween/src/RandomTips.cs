/*
 * Supplies a shared table of Chinese gameplay hint strings keyed by consecutive integers 0 through
 * 23. The table is built lazily on first read, so a caller can pick one hint by index.
 */
using System.Collections.Generic;

[System.Serializable]
public static class RandomTips
{
    /// <summary>
    /// Stays null until Tips is first read. After that, every read returns the same dictionary
    /// instance, so all callers share it.
    /// </summary>
    private static Dictionary<int, string> tips = null;
    public static Dictionary<int, string> Tips
    {
        get
        {
            // The table is filled only on the first access. Dictionary.Add throws on a duplicate
            // key, so a new hint needs the next unused number, here 24, to keep the keys
            // contiguous from 0.
            if (tips == null)
            {
                tips = new Dictionary<int, string>();
                tips.Add(0, "强化灵石可以大幅度提高装备和武器的能力哦.");
                tips.Add(1, "四叶草，和黄金四叶草可以加成强化的成功率.");
                tips.Add(2, "开启VIP的话可以加成所有铁匠铺的成功几率哦.");
                tips.Add(3, "装备和武器的颜色决定其强化等级上限和宝石上限哦.");
                tips.Add(4, "钱不够用了？试试看打开黄金宝箱吧！绝对不会让你失望，不过不要忘记先提升下自己的等级哦。等级越高，开出来的金币越多！");
                tips.Add(5, "你还没有试过冰激凌吧？去商城买一个试试吧，直接加成体力的，超NB.");
                tips.Add(6, "宝石可以增加特定的属性，宝石的等级越高，加成的属性也越高。宝石可以通过“幸运抽奖”大量获得哦.");
                tips.Add(7, "你还不知道装备的强化等级综合到达一定数字后，会有全身特效吧？嘿嘿，还不去试试看？");
                tips.Add(8, "合成石装备在武器上会有NB的特效哦，“幸运抽奖”里面会有一点，去试试运气吧.");
                tips.Add(9, "游戏运行的时候偶尔会卡？会跳出去？试试看把后台运行的程序全关了吧.");
                tips.Add(10, "你知道圣泉结晶么？这个东西可以防止强化+6以上物品失败的时候，物品降级哦。“幸运抽奖”中有机会获得.");
                tips.Add(11, "熔炼物品的成功率不够高？试试看把你要熔炼的东西都强化到+3以上吧，会高很多哦.");
                tips.Add(12, "高级副本蛮难的，一个人的话不太可能轻松过关哦，组队的话那就另外一回事了.");
                tips.Add(13, "结婚的话有婚戒哦，高级婚戒的属性比较变态，还在等什么？！还有哦，谁规定一定要异性才可以结婚的？");
                tips.Add(14, "排行榜每天晚上12点刷新一次，亲们请不要着急哦.");
                tips.Add(15, "副本翻牌最多有三次机会，不过需要消耗少量的钻石.");
                tips.Add(16, "宝石镶嵌肯定成功，不过拆除的话需要一定的金币.");
                tips.Add(17, "熔炼成功的话，4个同类型的物品的会消失，生成一个高级的物品。如果熔炼前的物品上有宝石，或者合成石的话，一旦熔炼成功后一并消失哦，所以请在熔炼前好好检查下.");
                tips.Add(18, "随着等级的提升，玩家的名字颜色也会变哦.");
                tips.Add(19, "战斗中不能如果退出游戏的话，会有经验损失的哦.");
                tips.Add(20, "幸运抽奖中，抽奖的次数越多，得到高级物品的几率也会增加哦.");
                tips.Add(21, "排行榜中战斗力第一名，可以在主界面显示哦，亲们你们还在犹豫什么？赶紧提升去吧，接受众人的膜拜吧！");
                tips.Add(22, "发送附件信件的话，如果对方在3小时内没有收取的话，自动退回哦.");
                tips.Add(23, "在游戏中如果觉得人物太小的话,可以用两个手指同时按住屏幕进行缩放,达到放大屏幕的目的哦.");
                return tips;
            }
            return tips;
        }
    }
}
