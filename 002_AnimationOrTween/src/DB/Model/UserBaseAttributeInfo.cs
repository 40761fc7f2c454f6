namespace DB.Model
{
	/// <summary>
	/// One row of the "UBAI" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class UserBaseAttributeInfo
	{
		public decimal CriticalRate { get; set; }
		public decimal? Damage { get; set; }
		public decimal? Defense { get; set; }
		public decimal? Dexterity { get; set; }
		public decimal? HitPoint { get; set; }
		public int ID { get; set; }
		public decimal? InGameMobility { get; set; }
		public decimal? Luck { get; set; }
		public decimal? Strength { get; set; }
		public decimal? Vitality { get; set; }
	}
}
