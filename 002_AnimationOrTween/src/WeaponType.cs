/// <summary>
/// Numbers four weapon kinds 1 to 4, with All set apart at 11.
/// </summary>
public enum WeaponType
{
	Axe = 1,
	Arrow = 2,
	Cane = 3,
	Thrown = 4,
	All = 11
}
