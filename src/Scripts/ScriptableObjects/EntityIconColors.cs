/// <summary>
/// Colours an entity icon can take.
/// </summary>
public enum EntityIconColors
{
    Red,
    Green,
    Yellow
}
