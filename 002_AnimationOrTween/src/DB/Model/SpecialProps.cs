/*
 * Plain auto-properties with no logic; most bonuses are non-nullable decimals that read 0 until
 * set.
 */
namespace DB.Model
{
	/// <summary>
	/// One row of the "SP" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class SpecialProps
	{
		public int BagSortPriority { get; set; }
		public int Bind { get; set; }
		public string BuyAble { get; set; }
		public decimal CriticalStrikeRate { get; set; }
		public string Description { get; set; }
		public decimal DexterityBonus { get; set; }
		public decimal? DiamondPrice { get; set; }
		/// <summary>
		/// EffectiveTime is a non-nullable int here but int? in Equipment and Weapon.
		/// </summary>
		public int EffectiveTime { get; set; }
		public decimal ExpGainBonus { get; set; }
		public decimal? GoldPrice { get; set; }
		public string IconName { get; set; }
		public int ID { get; set; }
		public decimal LuckBonus { get; set; }
		public int? Meltable { get; set; }
		public int? PowerUpAble { get; set; }
		public int Recommend { get; set; }
		public decimal? ShellPrice { get; set; }
		public int ShopSort { get; set; }
		public string SpecialPropsName { get; set; }
		public decimal StrengthBonus { get; set; }
		/// <summary>
		/// VitalityBonus alone among the bonuses is decimal?, so it can be null where the others
		/// read 0.
		/// </summary>
		public decimal? VitalityBonus { get; set; }
	}
}
