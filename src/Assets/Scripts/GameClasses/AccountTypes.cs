/// <summary>
/// Account levels, from guest up to premium.
/// </summary>
public enum AccountTypes
{
	Guest,
	Subscriber,
	Member,
	Premium
}
