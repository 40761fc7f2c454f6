namespace DB.Model
{
	/// <summary>
	/// One row of the "T" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class Task
	{
		public int BType { get; set; }
		public string Description { get; set; }
		public string Ico { get; set; }
		public int ID { get; set; }
		public int MaxTerm { get; set; }
		public string Name { get; set; }
		public int PreLevel { get; set; }
		public int PreTask { get; set; }
		public string Reward { get; set; }
		public string SelectReward { get; set; }
		public string Subset { get; set; }
		public string SubsetTerm { get; set; }
		public string Term { get; set; }
		public int Type { get; set; }
	}
}
