/// <summary>
/// Values are explicit, so reordering members keeps their numbers.
/// </summary>
public enum ChatMessageType
{
    Comprehensive = 1,//综合
    Wrold = 2,//世界
    Sociaty = 3,//公会
    System = 4,//系统
    Private = 5//私聊
}
