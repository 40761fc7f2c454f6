/// <summary>
/// Holds one static UserEmailItem reference that any code can read or set.
/// </summary>
public class CurrentEmail {

    public static UserEmailItem currentEmail;
}
