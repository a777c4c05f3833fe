/// <summary>
/// Three cell kinds valued 0 to 2: water, island, and island with a number.
/// </summary>
public enum CaseType
{
	WATER = 0,
	ISLE = 1,
	ISLE_WITH_NUMBER = 2,
}
