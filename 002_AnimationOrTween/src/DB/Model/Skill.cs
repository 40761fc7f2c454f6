namespace DB.Model
{
	/// <summary>
	/// One row of the "S" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class Skill
	{
		public decimal DamagePlus { get; set; }
		public int Delay { get; set; }
		public string Description { get; set; }
		public int ID { get; set; }
		public int? InGameMobilityCost { get; set; }
		public string Name { get; set; }
		public decimal Recover { get; set; }
		public int? SkillType { get; set; }
	}
}
