namespace DB.Model
{
	/// <summary>
	/// One row of the "AIC" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class AllItemColor
	{
		public string Color { get; set; }
		public int? GemHole { get; set; }
		public string IconBackGroundColorTint { get; set; }
		public int ID { get; set; }
		public int? MaxLevel { get; set; }
	}
}
