/// <summary>
/// Task IDs triggered straight from the shop and from battle, passed as the TaskID of
/// TaskManager.Trigger.
/// </summary>
public static class TaskType
{
	public const int Buy = 12;
	public const int UseCount = 13;
	public const int UseDianJin = 14;
	public const int WinAllPvPMatch = 15;
}
