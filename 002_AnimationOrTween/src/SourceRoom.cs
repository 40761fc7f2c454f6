/// <summary>
/// Marks a room's source as MyJoint (0, the default value) or InviteJoint (1).
/// </summary>
public enum SourceRoom
{
	MyJoint = 0,
	InviteJoint = 1
}
