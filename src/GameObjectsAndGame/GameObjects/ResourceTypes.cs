/// <summary>
/// Kinds of natural resource; gold deposits are the only one.
/// </summary>
public enum ResourceTypes
{
    GoldDeposit
}
