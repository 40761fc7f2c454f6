/// <summary>
/// Task IDs triggered straight from the shop and from battle, passed as the TaskID of
/// TaskManager.Trigger.
/// </summary>
public static class TaskType
{
	public const int Buy = 2;
	public const int UseCount = 3;
	public const int UseDianJin = 4;
	public const int WinAllPvPMatch = 5;
}
