/// <summary>
/// Task types met inside a battle scene, passed as the type of TaskManager.Trigger.
/// </summary>
public class sceneTaskCondition
{
	public static class taskCondition
	{
		public const int skillID = 6;
		public const int tutorials_tide = 12;
	}
}
