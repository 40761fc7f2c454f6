/// <summary>
/// Gender codes where Female is 0, so a default-initialized value reads as Female.
/// </summary>
public enum Gender
{
    Male = 1,
    Female = 0
}
