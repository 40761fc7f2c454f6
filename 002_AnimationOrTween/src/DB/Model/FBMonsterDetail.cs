/*
 * Holds one dungeon monster as plain settable properties with no logic; nothing here checks ranges
 * or links the values together.
 */
namespace DB.Model
{
	/// <summary>
	/// One row of the "FBM" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class FBMonsterDetail
	{
		public decimal AbsorbsDamage { get; set; }
		public decimal BirthPoint { get; set; }
		public string CastFx { get; set; }
		public string CastSFX { get; set; }
		public decimal Damage { get; set; }
		public int FBID { get; set; }
		public int FullmoveNum { get; set; }
		public string HitFx { get; set; }
		public decimal HitPoint { get; set; }
		public string HitSFX { get; set; }
		public int ID { get; set; }
		public float InGameMobility { get; set; }
		/// <summary>
		/// Only MaxMount and MinMount are nullable, so they alone can stay without a value; every
		/// other number defaults to 0.
		/// </summary>
		public int? MaxMount { get; set; }
		public int? MinMount { get; set; }
		public int Mkind { get; set; }
		public string MName { get; set; }
		public string MPerfab { get; set; }
		public float Speed { get; set; }
		public string WalkSFX { get; set; }
	}
}
