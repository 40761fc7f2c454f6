/// <summary>
/// Task IDs for visits to a screen, passed as the TaskID of TaskManager.Trigger.
/// </summary>
public enum HostType
{
	VisistPage = 16
}
