/// <summary>
/// Whether a player is online or offline.
/// </summary>
public enum OnlineStatus
{
	Offline,
	Online
}
