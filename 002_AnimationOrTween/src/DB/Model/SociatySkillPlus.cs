namespace DB.Model
{
	/// <summary>
	/// The guild skill bonuses of the player, filled from the server replies in ServerController and SociatyController.
	/// </summary>
	public class SociatySkillPlus
	{
		public float ExpPlus { get; set; }
		public float GoldPlus { get; set; }
		public int MobilityPlus { get; set; }
		public float SmithyPlus { get; set; }
	}
}
