/*
 * A mutable list of amounts keyed by an integer commodity type. It supports lookup by type,
 * adding, subtracting clamped at zero, a check of what can be afforded, the difference from
 * another list, and a flat int array form for the wire. FindCommodity takes the first entry of a
 * type. AddCommodities and ApplyData add a type only when it is missing, but the constructor
 * copies its input as it is. The methods that change amounts in place keep the same Commodity
 * objects, so anything holding them sees the new values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Commodities : IEnumerable<Commodity>
{
	public readonly List<Commodity> CommodityList;

	public Commodities(IEnumerable<Commodity> commodities)
	{
		CommodityList = new List<Commodity>(commodities);
	}

	public static Commodities GetZeroValues()
	{
		// Money at 0 and type 1 at 0; these two types make up the base set.
		return new Commodities(new[] { new Money(0), Commodity.Create(1, 0) });
	}

	// Enough money for the tutorial's first orders, a Scout Helicopter and a Super Air Defender (15000 each)
	public static Commodities GetStartingValues()
	{
		return new Commodities(new[] { new Money(30000), Commodity.Create(1, 0) });
	}

	// Sets the amounts in place: the toolbar's FloatCommodities keep references to these commodities
	public void ResetToStartingValues()
	{
		var startingValues = GetStartingValues();
		foreach (Commodity commodity in CommodityList)
		{
			commodity.Set(startingValues.FindCommodity(commodity.CommodityType).Amount);
		}
	}

	public Commodity FindCommodity(int commodityType)
	{
		return CommodityList.FirstOrDefault(c => c.CommodityType == commodityType);
	}

	public void AddCommodities(Commodity toAdd)
	{
		Commodity commodity = FindCommodity(toAdd.CommodityType);
		if (commodity == null)
		{
			// A new object is stored instead of the argument, so later changes to this list leave
			// the caller's commodity alone.
			CommodityList.Add(Commodity.Create(toAdd.CommodityType, toAdd.Amount));
		}
		else
		{
			// Adding has no upper bound.
			commodity.Amount += toAdd.Amount;
		}
	}

	public void AddCommodities(IEnumerable<Commodity> toAdd)
	{
		foreach (Commodity commodity in toAdd)
		{
			AddCommodities(commodity);
		}
	}

	public void SubtractCommodities(Commodity toSubtract)
	{
		Commodity commodity = FindCommodity(toSubtract.CommodityType);
		// A type that is not in the list is ignored; Commodity.Subtract keeps the amount at zero
		// or above.
		if (commodity != null)
		{
			commodity.Subtract(toSubtract.Amount);
		}
	}

	public void SubtractCommodities(IEnumerable<Commodity> toSubtract)
	{
		foreach (Commodity commodity in toSubtract)
		{
			SubtractCommodities(commodity);
		}
	}

	public bool CanAfford(Commodity cost)
	{
		Commodity commodity = FindCommodity(cost.CommodityType);
		// A missing type cannot be afforded, even at a cost of 0.
		return commodity != null && commodity.Amount >= cost.Amount;
	}

	public void RemoveZeroValues()
	{
		CommodityList.RemoveAll(c => c.Amount == 0);
	}

	// What this has more than the given commodities
	public IEnumerable<Commodity> Difference(List<Commodity> other)
	{
		var difference = new List<Commodity>();
		foreach (Commodity commodity in CommodityList)
		{
			Commodity otherCommodity = other.FirstOrDefault(c => c.CommodityType == commodity.CommodityType);
			// For example, {money 100, type 1: 5} against {money 40} gives {money 60, type 1: 5}.
			// Types found only in the other list, and amounts that would come out zero or
			// negative, are left out.
			int more = commodity.Amount - (otherCommodity == null ? 0 : otherCommodity.Amount);
			if (more > 0)
			{
				difference.Add(Commodity.Create(commodity.CommodityType, more));
			}
		}
		return difference;
	}

	// Wire form: pairs [type, amount, type, amount, ...]
	public int[] MakeData()
	{
		// For example, {money 30000, type 1: 0} becomes [0, 30000, 1, 0].
		var data = new int[CommodityList.Count * 2];
		for (int i = 0; i < CommodityList.Count; i++)
		{
			data[i * 2] = CommodityList[i].CommodityType;
			data[i * 2 + 1] = CommodityList[i].Amount;
		}
		return data;
	}

	// Sets the amounts of the types in the data, in place
	public void ApplyData(int[] data)
	{
		foreach (Commodity incoming in MakeCommodities(data))
		{
			Commodity commodity = FindCommodity(incoming.CommodityType);
			// Types new to the list are appended, and types absent from the data keep their
			// amounts.
			if (commodity == null)
			{
				CommodityList.Add(incoming);
			}
			else
			{
				commodity.Set(incoming.Amount);
			}
		}
	}

	public static IEnumerable<Commodity> MakeCommodities(int[] data)
	{
		var commodities = new List<Commodity>();
		// With an odd length the last element is ignored: [0, 5, 1] gives only money 5.
		for (int i = 0; i + 1 < data.Length; i += 2)
		{
			commodities.Add(Commodity.Create(data[i], data[i + 1]));
		}
		return commodities;
	}

	public IEnumerator<Commodity> GetEnumerator()
	{
		return CommodityList.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
