/// <summary>
/// Numbers texture kinds from 0 to 4, with YourTurn at 3 and Null last.
/// </summary>
public enum TextureType
{
	BestShoot = 0,
	Miss = 1,
	BadShoot = 2,
	YourTurn = 3,
	Null = 4
}
