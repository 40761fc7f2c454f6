/// <summary>
/// Thrown by SociatyInfo.MemberCount when a value exceeds the level-based cap.
/// </summary>
public class SociatyOutLimitedException : System.Exception
{
    public SociatyOutLimitedException(string message) : base(message)
    {
    }
}
