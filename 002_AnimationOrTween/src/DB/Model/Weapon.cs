/*
 * Plain auto-properties with no logic; unlike Equipment, its stats Damage, Strength, Luck and
 * Vitality are non-nullable decimals that read 0 when unset, and its prices are int? rather than
 * decimal?.
 */
namespace DB.Model
{
	/// <summary>
	/// One row of the "W" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class Weapon
	{
		public int AllItemColorID { get; set; }
		public int BagSortPriority { get; set; }
		public int? BuyAble { get; set; }
		/// <summary>
		/// This and the other string properties ending in Url are null until set, so check each for
		/// null before use.
		/// </summary>
		public string CraterTexUrl { get; set; }
		public decimal Damage { get; set; }
		public string Description { get; set; }
		public int Dexterity { get; set; }
		public int? DiamondPrice { get; set; }
		public int? EffectiveTime { get; set; }
		public int? GoldPrice { get; set; }
		public string IconName { get; set; }
		public int ID { get; set; }
		public string L_Weapon { get; set; }
		public decimal Luck { get; set; }
		public int? Meltable { get; set; }
		public int? PowerUpAble { get; set; }
		public string R_Weapon { get; set; }
		public int Recommend { get; set; }
		public int ReNewFeeDiamond { get; set; }
		public int? ReNewFeeGold { get; set; }
		public int? ShellPrice { get; set; }
		public int ShopSort { get; set; }
		public decimal Strength { get; set; }
		public int UnLockLevel { get; set; }
		public decimal Vitality { get; set; }
		public string WeaponCastEffectUrl { get; set; }
		public string WeaponCastSoundUrl { get; set; }
		public string WeaponChargeEffectUrl { get; set; }
		/// <summary>
		/// The non-Urber charge-release pair is spelled WeaponChargerRelease, the Urber pair
		/// WeaponUrberChargeRelease, and any code naming these properties must follow each
		/// spelling.
		/// </summary>
		public string WeaponChargerReleaseEffectUrl { get; set; }
		public string WeaponChargerReleaseSoundUrl { get; set; }
		public string WeaponChargeSoundUrl { get; set; }
		public string WeaponEffectsUrl { get; set; }
		public string WeaponHitEffectUrl { get; set; }
		public string WeaponHitSoundUrl { get; set; }
		/// <summary>
		/// WeaponLevelProgression is held as a single string, not as numbers.
		/// </summary>
		public string WeaponLevelProgression { get; set; }
		public string WeaponName { get; set; }
		/// <summary>
		/// WeaponType is a plain int, not an enum, and is 0 until set.
		/// </summary>
		public int WeaponType { get; set; }
		public string WeaponUrberCastEffectUrl { get; set; }
		public string WeaponUrberCastSoundUrl { get; set; }
		public string WeaponUrberChargeEffectUrl { get; set; }
		public string WeaponUrberChargeReleaseEffectUrl { get; set; }
		public string WeaponUrberChargeReleaseSoundUrl { get; set; }
		public string WeaponUrberChargeSoundUrl { get; set; }
		public string WeaponUrberHitEffectUrl { get; set; }
		public string WeaponUrberHitSoundUrl { get; set; }
	}
}
