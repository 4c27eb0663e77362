/// <summary>
/// Hands out increasing IDs starting at 1; each instance counts separately.
/// </summary>
public class IDGen
{
	private int lastID;

	public int GetID()
	{
		return ++lastID;
	}
}
