/// <summary>
/// Bit flags, so one value can combine modes, e.g. Survival|Coop is 5.
/// </summary>
[System.Flags]
public enum PerkModeType
{
	Survival = 1,
	Td = 2,
	Coop = 4
}
