/// <summary>
/// The screens whose visit counts for a task, passed as the type of TaskManager.Trigger.
/// </summary>
public enum VisitPageEnum
{
	StorePage = 19
}
