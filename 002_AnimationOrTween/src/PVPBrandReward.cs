/// <summary>
/// Numbers PVP brand rewards from 1: five Percent values, two PowerUpStone values, then Shell at 8.
/// </summary>
public enum PVPBrandReward
{
	Percent_5 = 1,
	Percent_10 = 2,
	Percent_15 = 3,
	Percent_20 = 4,
	Percent_25 = 5,
	PowerUpStone_1 = 6,
	PowerUpStone_2 = 7,
	Shell = 8
}
