/// <summary>
/// Gives sociaty roles descending values, Chairman at 255 down to ApplyFor at 249, all within byte
/// range.
/// </summary>
public enum SociatyAuthority
{
	Chairman = 255,
	ViceChairman = 254,
	Admiral = 253,
	ViceAdmiral = 252,
	RearAdmiral = 251,
	Soldier = 250,
	ApplyFor = 249
}
