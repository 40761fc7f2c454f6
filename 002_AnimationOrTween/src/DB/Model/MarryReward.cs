namespace DB.Model
{
	/// <summary>
	/// One row of the "MR" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class MarryReward
	{
		public int BroadcastTimes { get; set; }
		public int DiamondCost { get; set; }
		public int? EquipReward { get; set; }
		public int GoldCost { get; set; }
		public int ID { get; set; }
		public int? WeaponReward { get; set; }
		public int WeddingRing { get; set; }
	}
}
