/// <summary>
/// Numbers sociaty skill bonuses 1, 3, 4 and 5, leaving 2 without a name.
/// </summary>
public enum SociatySkillType
{
	GoldPlus = 1,
	ExpPlus = 3,
	SmithyPlus = 4,
	MobilityPlus = 5
}
