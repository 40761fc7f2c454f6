/// <summary>
/// Task types met in the tutorial, passed as the type of TaskManager.Trigger.
/// </summary>
public static class TaskCondition
{
	public const int Tutorial03 = 11;
}
