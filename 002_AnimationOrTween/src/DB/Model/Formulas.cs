namespace DB.Model
{
	/// <summary>
	/// One row of the "F" table of InitInfo.json, filled column by column in GetInfosFromWebServer.GetInfo.
	/// </summary>
	public class Formulas
	{
		public string FKW { get; set; }
		public int ID { get; set; }
	}
}
