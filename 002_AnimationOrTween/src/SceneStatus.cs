/// <summary>
/// Identifies scenes in a single byte each, from main at 0 through chat at 5.
/// </summary>
public enum SceneStatus : byte
{
	main = 0,
	lobby = 1,
	room = 2,
	shop = 3,
	smithy = 4,
	chat = 5
}
