/// <summary>
/// Names surface material kinds for sounds; None is zero, the default value.
/// </summary>
public enum MaterialSound
{
	None,
	Flesh,
	Concrete,
	Metal,
}
