namespace DB.Model
{
	/// <summary>
	/// One row of the "PUSR" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class PowerUpStoneRate
	{
		public string CombineResult { get; set; }
		public int ID { get; set; }
		public int ItemLevel { get; set; }
		public int PowerUpStoneID { get; set; }
	}
}
