/// <summary>
/// Numbers fourteen storage categories consecutively, from Weapon at 0 through Other at 13.
/// </summary>
public enum StorageType
{
	Weapon = 0,
	Equipment = 1,
	Stone = 2,
	PowerUpStone = 3,
	LuckCharm = 4,
	GemStone = 5,
	BonusProps = 6,
	SpecialProps = 7,
	ExplorsionSton = 8,
	CombinWater = 9,
	CombinSton = 10,
	FunctionalProps = 11,
	Property = 12,
	Other = 13
}
