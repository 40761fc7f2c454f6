/// <summary>
/// Names five Photon message targets, with buffered forms of All and Others at 3 and 4.
/// </summary>
public enum PhotonTargets
{
	All = 0,
	Others = 1,
	MasterClient = 2,
	AllBuffered = 3,
	OthersBuffered = 4
}
