/// <summary>
/// Dungeon difficulty. The values start at 1: FBController shifts a dungeon's ID by
/// (difficulty - 1) * mapCount.
/// </summary>
public enum Difficulty
{
	NORMAL = 1,
	HARD = 2,
	NIGHTMARE = 3
}
