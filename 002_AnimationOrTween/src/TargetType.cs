/// <summary>
/// Task IDs triggered by using an item, passed as the TaskID of TaskManager.Trigger.
/// </summary>
public static class TargetType
{
	public const int UseGiftPack = 17;
}
