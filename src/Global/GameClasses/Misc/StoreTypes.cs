/// <summary>
/// The sections of the store: titles, emblems and badges.
/// </summary>
public enum StoreTypes
{
	Titles,
	Emblems,
	Badges
}
