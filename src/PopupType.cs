/// <summary>
/// Names popup kinds: None, zero by default, and two error cases.
/// </summary>
public enum PopupType
{
	None,
	ErrorConnection,
	ErrorAccount
}
