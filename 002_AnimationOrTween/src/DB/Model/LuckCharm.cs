namespace DB.Model
{
	/// <summary>
	/// One row of the "LC" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class LuckCharm
	{
		public int BagSortPriority { get; set; }
		public int Bind { get; set; }
		public string BuyAble { get; set; }
		public string Description { get; set; }
		public int? DiamondPrice { get; set; }
		public decimal? GoldPrice { get; set; }
		public string IconName { get; set; }
		public int ID { get; set; }
		public string LuckCharmName { get; set; }
		public int? Meltable { get; set; }
		public decimal? PlusRate { get; set; }
		public int? PowerUpAble { get; set; }
		public int Recommend { get; set; }
		public decimal? ShellPrice { get; set; }
		public int ShopSort { get; set; }
	}
}
