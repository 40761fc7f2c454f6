namespace DB.Model
{
	/// <summary>
	/// One row of the "SGP" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class SociatyGrowthProgress
	{
		public int LevelUpPrestige { get; set; }
		public int SociatyLevel { get; set; }
	}
}
