/// <summary>
/// Records which player asked for an alliance, together with the ID of the request.
/// </summary>
public class AllianceRequest
{
	public readonly Player Requester;
	public readonly int RequestID;

	public AllianceRequest(Player requester, int requestID)
	{
		Requester = requester;
		RequestID = requestID;
	}
}
