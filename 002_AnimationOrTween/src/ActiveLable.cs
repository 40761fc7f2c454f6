/// <summary>
/// Skill IDs that give a bullet a special effect; the bullet carries the ID as a byte.
/// </summary>
public enum ActiveLable
{
	PositiveTrace = 14,
	Freeze = 16,
	Blind = 17,
	ExChange = 18,
	Triangle = 21,
	NegativeTrace = 22
}
