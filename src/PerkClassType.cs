/// <summary>
/// Names the kinds of perk behaviour; None, being zero, is the default.
/// </summary>
public enum PerkClassType
{
	None,
	TimedWeapon,
	UpgradeTurretsTimedWeapon,
	CoopTimedWeapon,
	ScreenEffect,
	Timelapse,
	DeadlyTouch
}
