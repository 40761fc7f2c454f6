/// <summary>
/// Numbers the four smithy functions from 1: Intensify, Compose, Inlay and Smelt.
/// </summary>
public enum SmithyFunctionType
{
	Intensify = 1,
	Compose = 2,
	Inlay = 3,
	Smelt = 4
}
