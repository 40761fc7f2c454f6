namespace DB.Model
{
	/// <summary>
	/// One row of the "PLG" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class PlayerLevelGrowth
	{
		public int ID { get; set; }
		public int PerRoundExp { get; set; }
		public int PerRoundIncome { get; set; }
		public int? TotalExp { get; set; }
		public int TotalIncome { get; set; }
	}
}
