/// <summary>
/// Orders Photon log detail from ErrorsOnly at 0 up to Full at 2.
/// </summary>
public enum PhotonLogLevel
{
	ErrorsOnly = 0,
	Informational = 1,
	Full = 2
}
