/// <summary>
/// Numbers five selection types from 1, Rommend first and Weapon last, so 0 has no name.
/// </summary>
public enum SelectType
{
	Rommend = 1,
	Prop = 2,
	Equip = 3,
	Convert = 4,
	Weapon = 5
}
