/*
 * Plain auto-properties with no logic; the nullable ones read null until set, and lifted
 * arithmetic on a null one yields null, so check HasValue before using a stat or price.
 */
namespace DB.Model
{
	/// <summary>
	/// One row of the "EQ" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class Equipment
	{
		/// <summary>
		/// AllItemColorID is int? here but a plain int in Weapon.
		/// </summary>
		public int? AllItemColorID { get; set; }
		public string Back { get; set; }
		public int BagSortPriority { get; set; }
		public string Body { get; set; }
		public string Body_L_Arm { get; set; }
		public string Body_R_Arm { get; set; }
		public string Bone { get; set; }
		public int? BuyAble { get; set; }
		/// <summary>
		/// Defense, Luck, Strength and Vitality are decimal? while Dexterity is int?; each is null
		/// until set.
		/// </summary>
		public decimal? Defense { get; set; }
		public string Description { get; set; }
		public int? Dexterity { get; set; }
		public decimal? DiamondPrice { get; set; }
		public int? EffectiveTime { get; set; }
		public string EquipEffectsUrl { get; set; }
		/// <summary>
		/// EquipmentType is stored as int?, not as an enum.
		/// </summary>
		public int? EquipmentType { get; set; }
		public string EquipName { get; set; }
		public string Face { get; set; }
		public decimal? GoldPrice { get; set; }
		public string Halo { get; set; }
		public string Helm { get; set; }
		public string Helm_Back { get; set; }
		public string IconName { get; set; }
		public int ID { get; set; }
		public string L_Hand { get; set; }
		public string L_Leg { get; set; }
		public string L_Wing { get; set; }
		public decimal? Luck { get; set; }
		public int? Meltable { get; set; }
		public string Necklace_B { get; set; }
		public int? PowerUpAble { get; set; }
		public string R_Hand { get; set; }
		public string R_Leg { get; set; }
		public string R_Wing { get; set; }
		/// <summary>
		/// Recommend and ShopSort are non-nullable ints and ReNewFeeDiamond a non-nullable decimal,
		/// so they read 0 when unset, unlike ReNewFeeGold.
		/// </summary>
		public int Recommend { get; set; }
		public decimal ReNewFeeDiamond { get; set; }
		public decimal? ReNewFeeGold { get; set; }
		public decimal? ShellPrice { get; set; }
		public int ShopSort { get; set; }
		public decimal? Strength { get; set; }
		public string Tail { get; set; }
		public int? UnLockLevel { get; set; }
		public decimal? Vitality { get; set; }
	}
}
