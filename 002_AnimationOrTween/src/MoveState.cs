/// <summary>
/// Movement states stored as a byte and numbered 1 to 4; zero names none.
/// </summary>
public enum MoveState : byte
{
    stand = 1,
    left = 2,
    right = 3,
    fly = 4
}
