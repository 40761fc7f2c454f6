/// <summary>
/// Chooses view synchronization: Off at 0, ReliableDeltaCompressed at 1 and Unreliable at 2.
/// </summary>
public enum ViewSynchronization
{
	Off = 0,
	ReliableDeltaCompressed = 1,
	Unreliable = 2
}
