namespace DB.Model
{
	/// <summary>
	/// One row of the "SS" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class SociatySkill
	{
		public string Description { get; set; }
		public string IconName { get; set; }
		public int ID { get; set; }
		public string SkillName { get; set; }
		public int UnlockSociatyLevel { get; set; }
	}
}
