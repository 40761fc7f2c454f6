/// <summary>
/// Named only by the alias "using Time = CTime;" of two item scripts, which never use it.
/// </summary>
public static class CTime
{
}
