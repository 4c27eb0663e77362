/// <summary>
/// The kind of target an entity is: ground or air.
/// </summary>
public enum TargetTypes
{
    Ground,
    Air
}
