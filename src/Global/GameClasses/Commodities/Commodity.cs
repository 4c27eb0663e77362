/*
 * An integer amount of one commodity type. Create returns a Money for type 0 and a plain Commodity
 * for any other type. Icons maps each type to a texture, loaded once when the class is
 * initialized.
 */
using System.Collections.Generic;
using UnityEngine;

public class Commodity
{
	public static Dictionary<int, Texture2D> Icons = new Dictionary<int, Texture2D>()
	{
		{ CommodityTypes.Money, Resources.Load("TexturesMaterials/CommodityBuildingBadgeEntity/CommodityMoney") as Texture2D },
		{ 1, Resources.Load("TexturesMaterials/ResourceZinc") as Texture2D }
	};

	protected Commodity(int commodityType, int amount)
	{
		CommodityType = commodityType;
		Amount = amount;
	}

	public int CommodityType { get; private set; }
	public int Amount { get; set; }

	// Type 1, the only raw commodity, is the gold of the gold deposits
	public virtual string Name
	{
		get { return "Gold"; }
	}

	public virtual bool IsRawCommodity
	{
		get { return true; }
	}

	public static Commodity Create(int commodityType, int amount)
	{
		if (commodityType == CommodityTypes.Money)
		{
			return new Money(amount);
		}
		return new Commodity(commodityType, amount);
	}

	public void Set(int amount)
	{
		Amount = amount;
	}

	public void Subtract(int amount)
	{
		// Subtracting clamps at zero: 10 minus 15 gives 0, and 10 minus 4 gives 6.
		Amount = amount >= Amount ? 0 : Amount - amount;
	}

	public void DrawLabel()
	{
		// The icon is looked up by type, so a type that has no entry in Icons makes the Dictionary
		// indexer throw.
		GUILayout.Box(new GUIContent(" " + Amount, Icons[CommodityType]), GUILayout.Height(40), GUILayout.Width(93));
	}
}
