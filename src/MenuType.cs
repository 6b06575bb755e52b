/// <summary>
/// Names each menu screen; None, being zero, is the default value.
/// </summary>
public enum MenuType
{
	None,
	Main,
	Options,
	Statistics,
	ModeSelect,
	Pause,
	Result,
	BSCredits,
	TILT5Credits,
	Perks,
	Leaderboards,
	Popup,
	Tilt5CoopLobby,
	Tilt5PlayerMonitor
}
