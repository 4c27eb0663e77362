/// <summary>
/// One player's stance toward another: war or alliance.
/// </summary>
public enum StanceType
{
	War,
	Alliance
}
