/// <summary>
/// Numbers three treasure hunt tiers, from Primary at 1 up to Advanced at 3.
/// </summary>
public enum TreasureHuntType
{
	Primary = 1,
	Intermediate = 2,
	Advanced = 3
}
