namespace DB.Model
{
	/// <summary>
	/// One row of the "FBR" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class FBReward
	{
		public int? ExpReward { get; set; }
		public int FBID { get; set; }
		public int ID { get; set; }
		public string Reward { get; set; }
	}
}
