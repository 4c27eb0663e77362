/// <summary>
/// What the left window shows; None hides it.
/// </summary>
public enum LeftWindowDisplay
{
	None,
	ViewingEntity,
	ViewingNaturalResource,
	ViewingConstructBuilding,
	ViewingProduceUnit,
	Event,
	Market,
	Information,
	HelpInformation
}
