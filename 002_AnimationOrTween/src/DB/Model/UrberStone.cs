/*
 * Plain auto-properties with no logic; every stat and combat value is decimal?, so each can be
 * null and lifted arithmetic on a null one yields null.
 */
namespace DB.Model
{
	/// <summary>
	/// One row of the "US" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class UrberStone
	{
		public decimal? AbsorbsDamage { get; set; }
		public int BagSortPriority { get; set; }
		public int Bind { get; set; }
		/// <summary>
		/// BuyAble is a plain int here, but text in GemStone and BonusProps.
		/// </summary>
		public int BuyAble { get; set; }
		public decimal? CriticalDamagePlus { get; set; }
		public decimal? CriticalRatePlus { get; set; }
		public decimal? Damage { get; set; }
		public decimal? Defense { get; set; }
		public string Description { get; set; }
		public decimal? Dexterity { get; set; }
		public int? DiamondPrice { get; set; }
		public decimal? Drain { get; set; }
		public decimal? GoldPrice { get; set; }
		public string IconName { get; set; }
		public int ID { get; set; }
		public decimal? Luck { get; set; }
		public int? Meltable { get; set; }
		public decimal? MeltingRate { get; set; }
		public int? PowerUpAble { get; set; }
		public int Recommend { get; set; }
		public decimal? ShellPrice { get; set; }
		public int ShopSort { get; set; }
		public decimal? Strength { get; set; }
		/// <summary>
		/// UrberStoneLevel is a non-nullable int, so an unset level reads 0.
		/// </summary>
		public int UrberStoneLevel { get; set; }
		public string UrberStoneName { get; set; }
		public decimal? Vitality { get; set; }
	}
}
