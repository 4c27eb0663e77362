/// <summary>
/// Commodity type numbers; money is type 0, the only one named.
/// </summary>
public static class CommodityTypes
{
	public const int Money = 0;
}
