/// <summary>
/// The camera's states: idle, focusing, or traveling.
/// </summary>
public enum CamState
{
	Chillin,
	Focusing,
	Traveling
}
