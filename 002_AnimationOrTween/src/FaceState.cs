/// <summary>
/// Facing direction stored as a byte; left is 1 and right is 2, so a zeroed value names neither.
/// </summary>
public enum FaceState : byte
{
    left = 1,
    right = 2
}
