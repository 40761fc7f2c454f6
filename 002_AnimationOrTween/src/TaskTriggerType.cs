/// <summary>
/// Task IDs triggered from the backpack, passed as the TaskID of TaskManager.Trigger.
/// </summary>
public static class TaskTriggerType
{
	public const int MainTask = 1;
}
