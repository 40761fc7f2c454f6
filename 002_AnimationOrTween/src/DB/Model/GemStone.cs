/*
 * Plain auto-properties with no logic; the four stats are nullable ints here, where Equipment
 * holds most stats as decimal?.
 */
namespace DB.Model
{
	/// <summary>
	/// One row of the "GS" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class GemStone
	{
		public int BagSortPriority { get; set; }
		public int Bind { get; set; }
		/// <summary>
		/// BuyAble is text here, as in BonusProps.
		/// </summary>
		public string BuyAble { get; set; }
		public string Description { get; set; }
		public int? Dexterity { get; set; }
		public decimal? DiamondPrice { get; set; }
		/// <summary>
		/// GemStoneLevel is a non-nullable int, so an unset level reads 0.
		/// </summary>
		public int GemStoneLevel { get; set; }
		public string GenStoneName { get; set; }
		public decimal? GoldPrice { get; set; }
		public string IconName { get; set; }
		public int ID { get; set; }
		public int? Luck { get; set; }
		public int? Meltable { get; set; }
		/// <summary>
		/// MeltingRate stays null until set, so check HasValue before use.
		/// </summary>
		public decimal? MeltingRate { get; set; }
		public int? PowerUpAble { get; set; }
		public int Recommend { get; set; }
		public decimal? ShellPrice { get; set; }
		public int ShopSort { get; set; }
		public int? Strength { get; set; }
		public int? Vitality { get; set; }
	}
}
