/// <summary>
/// World modes: normal play, survival or tutorial.
/// </summary>
public enum WorldModes
{
	Normal,
	Survival,
	Tutorial
}
