/// <summary>
/// Mail categories with explicit values; System is 1 even though Common is listed first.
/// </summary>
public enum EmailType
{
    Common = 2,
    System = 1,
    AddFriend = 3,
    Marry =4
}
