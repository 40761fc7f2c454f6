/// <summary>
/// Maps web server replies to codes: Failure at 0, Success at 1, other results 4–9, PostError at
/// 500.
/// </summary>
public enum WebServerStatusCode
{
	PostError = 500,
	AlreadyHaveSociaty = 9,
	NotEnoughMoney = 8,
	SociatyNameExist = 7,
	Settled = 6,
	LevelNotEnough = 5,
	AccountExist = 4,
	Success = 1,
	Failure = 0
}
