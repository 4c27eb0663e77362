/// <summary>
/// Colours a button can take.
/// </summary>
public enum ButtonColors
{
	Blue,
	Green,
	Yellow,
	Magenta,
	Orange,
	Pink,
	Black
}
