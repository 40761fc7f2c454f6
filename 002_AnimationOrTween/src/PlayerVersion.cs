/// <summary>
/// Numbers eight player versions consecutively, from Version91 at 0 to VersionCMN at 7.
/// </summary>
public enum PlayerVersion
{
	Version91 = 0,
	VersionIOS = 1,
	VersionUC = 2,
	VersionD = 3,
	VersopnPP = 4,
	VersionApp = 5,
	VersionBx = 6,
	VersionCMN = 7
}
