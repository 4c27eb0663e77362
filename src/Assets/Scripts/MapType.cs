/// <summary>
/// The maps that can be played.
/// </summary>
public enum MapType
{
	Atlantis,
	Camelot
}
