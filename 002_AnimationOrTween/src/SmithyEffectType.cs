/// <summary>
/// Numbers four smithy effects from 1: Success, Fail, then Wait_Equip and Wait_Stone, so 0 has no
/// name.
/// </summary>
public enum SmithyEffectType
{
	Success = 1,
	Fail = 2,
	Wait_Equip = 3,
	Wait_Stone = 4
}
