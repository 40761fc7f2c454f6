namespace DB.Model
{
	/// <summary>
	/// One row of the "FBD" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class FBDetail
	{
		public string Description { get; set; }
		public string ICON { get; set; }
		public int ID { get; set; }
		public string SceneName { get; set; }
		public string SubDes { get; set; }
	}
}
