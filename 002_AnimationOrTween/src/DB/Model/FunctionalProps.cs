/*
 * Holds one functional prop as plain settable properties with no logic; nothing here checks ranges
 * or links the values together.
 */
namespace DB.Model
{
	/// <summary>
	/// One row of the "FP" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class FunctionalProps
	{
		public int BagSortPriority { get; set; }
		public int Bind { get; set; }
		public string BuyAble { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// The three prices are nullable decimals, so an unset price stays null rather than 0;
		/// InGameShopSellPrice and BuyAble are held as text.
		/// </summary>
		public decimal? DiamondPrice { get; set; }
		public string FunctionalPropsName { get; set; }
		public string FunctionalPropsTypeDetail { get; set; }
		public decimal? GoldPrice { get; set; }
		public string IconName { get; set; }
		public int ID { get; set; }
		public string InGameShopSellPrice { get; set; }
		public int Meltable { get; set; }
		public int PowerUpAble { get; set; }
		public int Recommend { get; set; }
		public decimal? ShellPrice { get; set; }
		public int ShopSort { get; set; }
		public int UnlockLevel { get; set; }
	}
}
