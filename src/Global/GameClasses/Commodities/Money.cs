/// <summary>
/// The money commodity: type 0, named Money, and not a raw commodity.
/// </summary>
public class Money : Commodity
{
	public Money(int amount) : base(CommodityTypes.Money, amount)
	{
	}

	public override string Name
	{
		get { return "Money"; }
	}

	public override bool IsRawCommodity
	{
		get { return false; }
	}
}
