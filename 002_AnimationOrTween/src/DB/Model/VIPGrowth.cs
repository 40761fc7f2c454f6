namespace DB.Model
{
	/// <summary>
	/// One row of the "VG" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class VIPGrowth
	{
		public int ID { get; set; }
		public int TotalExp { get; set; }
	}
}
