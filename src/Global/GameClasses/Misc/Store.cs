/*
 * Keeps the item catalogue, the local player's purchases and the state of the store window.
 * LoadStoreItems fills the static Items table, which Player, the draw methods and both RPC
 * handlers index by item code, so it must run before any of them. DrawStore switches on StoreView
 * to draw the shop, the inventory or a confirmation screen. Its buttons send ReqBuyItem or
 * ReqUseItem through World.MRPC, and the [RPC] handlers UpdatePurchasedItem and UpdateItemUsed
 * apply the results and move StoreView to the matching confirmation. StoreItem and its title,
 * emblem and badge subclasses each draw themselves for the shop and the inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class Store : MonoBehaviour
{
	public static Dictionary<ItemTypes,StoreItem> Items;
	public static StoreViewType StoreView = StoreViewType.ViewingStore;
	public static Type ViewingCategory = typeof (StoreboughtEmblem);
	/// <summary>
	/// Records a purchase locally: the item is added to PurchasedItems, its Cost is taken from
	/// World.Coins, and the purchase confirmation is shown. The byte code matches the cast used
	/// when ReqBuyItem is sent.
	/// </summary>
	[RPC]
	void UpdatePurchasedItem(byte itemTypePurchased)
	{
		var item = Items[(ItemTypes)itemTypePurchased];
		PurchasedItems.Add(item);
		World.Coins -= item.Cost;
		LastItemPurchased = item;
		StoreView = StoreViewType.ViewingItemPurchased;
	}
	public static List<StoreItem> PurchasedItems = new List<StoreItem>();
	public static StoreTypes SelectedStoreType;
	public static StoreItem LastItemUsed;
	public static StoreItem LastItemPurchased;

	/// <summary>
	/// Applies the item to the user's entry in World.Players. When the user is the local player, it
	/// is also applied to World.MeInfo and the equipped confirmation is shown. The item must
	/// implement IUsable, which titles and emblems do and badges do not.
	/// </summary>
	[RPC]
	void UpdateItemUsed(int userID, byte itemType)
	{
		var item = Items[(ItemTypes) itemType] as IUsable;
		var target = World.Players[userID];
		item.UseItem(target);
		if (userID == World.MeInfo.ID)
		{
			item.UseItem(World.MeInfo);
			LastItemUsed = Items[(ItemTypes)itemType];
			StoreView = StoreViewType.ViewingItemUsed;
		}
		
	}

	/// <summary>
	/// Window callback: the Back button returns to the game list, and the rest of the window
	/// depends on StoreView.
	/// </summary>
	public static void DrawStore(int windowID)
	{
		if (GUILayout.Button("Back To Game List"))
		{
			GUIHandler.GUIState = GUIStates.GameList;
		}


		switch (StoreView)
		{
			case StoreViewType.ViewingStore:
				DrawStore();
				break;
			case StoreViewType.ViewingPurchasedItems:
				DrawInventory();
				break;
			case StoreViewType.ViewingItemPurchased:
				DrawItemPurchased();
				break;
			case StoreViewType.ViewingItemUsed:
				DrawItemUsed();
				break;
		}
	}
	static void DrawStore()
	{
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("View Inventory"))
		{
			StoreView = StoreViewType.ViewingPurchasedItems;
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Title Shop"))
		{
			ViewingCategory = typeof (StoreboughtTitle);
			SelectedStoreType = StoreTypes.Titles;
		}
		if (GUILayout.Button("Emblem Shop"))
		{
			ViewingCategory = typeof (StoreboughtEmblem);
			SelectedStoreType = StoreTypes.Emblems;
		}
		if (GUILayout.Button("Badge Shop"))
		{
			ViewingCategory = typeof (StoreboughtBadge);
			SelectedStoreType = StoreTypes.Badges;
		}
		GUILayout.EndHorizontal();
		// Keeps only items whose exact runtime type equals the chosen category and drops any item
		// with "Default" in its name, so the free default title and emblem are never listed for
		// sale.
		var itemsToDisplay = Items.Values.Where(i => i.GetType()==ViewingCategory && !i.Name.Contains("Default"));
	
		GUILayout.BeginHorizontal();
		GUILayout.Box("Name",GUILayout.Width(210));
		GUILayout.Box("Cost",GUILayout.Width(100));
		GUILayout.Box("Rating Needed",GUILayout.Width(115));
		GUILayout.Box("Item",GUILayout.Width(200));
		GUILayout.Box("Purchase Option",GUILayout.Width(120));
		GUILayout.EndHorizontal();
		foreach (var item in itemsToDisplay)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Box(item.Name,GUILayout.Width(210));
			GUILayout.Box(item.Cost.ToString(),GUILayout.Width(100));
			GUILayout.Box(item.RatingRequirement.ToString(), GUILayout.Width(115));

			item.DrawForStore();
			// Checks run in order: an owned item shows Already Owned even when affordable, and
			// only an unowned item within World.Coins gets a Buy button.
			if (item.HasBeenPurchased)
			{
				GUILayout.Box("Already Owned",GUILayout.Width(120));
			}
			else if (World.Coins < item.Cost)
			{
				GUILayout.Box("Cannot afford",GUILayout.Width(120));
			}
			else if (GUILayout.Button("Buy", GUILayout.Width(120)))
			{
				// UpdatePurchasedItem takes the same byte item code.
				World.MRPC("ReqBuyItem", (byte) (item.ItemType));
			}

			
		
			GUILayout.EndHorizontal();
		}
	}
	/// <summary>
	/// Lists owned items grouped by kind: emblems and titles one per row, and badges side by side
	/// in a single row.
	/// </summary>
	static void DrawInventory()
	{
		if (GUILayout.Button("Shop"))
		{
			StoreView = StoreViewType.ViewingStore;
		}
		GUILayout.Box("Your Emblems");
		
		foreach (var item in PurchasedItems.Where(i => i is StoreboughtEmblem))
		{
			item.DrawForInventory();
		}
		GUILayout.Box("Your Titles");
		
		foreach (var item in PurchasedItems.Where(i => i is StoreboughtTitle))
		{
			item.DrawForInventory();
		}
		GUILayout.Box("Your Badges");
		GUILayout.BeginHorizontal();
		foreach (var item in PurchasedItems.Where(i => i is StoreboughtBadge))
		{
			item.DrawForInventory();
		}
		GUILayout.EndHorizontal();

	}

	static void DrawItemUsed()
	{
		GUILayout.BeginHorizontal();
		// Relies on UpdateItemUsed having set LastItemUsed; the button below goes back to the
		// inventory view.
		LastItemUsed.DrawForStore();
		GUILayout.Box("You have equipped the item : " + LastItemUsed.Name);
		GUILayout.EndHorizontal();
		if (GUILayout.Button("Back to Store"))
		{
			StoreView = StoreViewType.ViewingPurchasedItems;
		}

	}

	static void DrawItemPurchased()
	{
		GUILayout.BeginHorizontal();
		// Relies on UpdatePurchasedItem having set LastItemPurchased.
		LastItemPurchased.DrawForStore();
		GUILayout.Box("You have purchased the item : " + LastItemPurchased.Name);

		GUILayout.EndHorizontal();
		if (GUILayout.Button("Back to Store"))
		{
			StoreView = StoreViewType.ViewingStore;
		}
	}

	/// <summary>
	/// Builds the catalogue in a local dictionary and assigns it to Items only at the end.
	/// Constructor numbers are cost, then rating requirement, for example 75000 coins and rating
	/// 1000 for the two-star emblem; badges take only a cost. A repeated item code makes
	/// Dictionary.Add throw before Items is assigned.
	/// </summary>
	public static void LoadStoreItems()
	{
		var loadedItems = new Dictionary<ItemTypes, StoreItem>();
		loadedItems.Add(ItemTypes.DefaultTitle, new StoreboughtTitle("Default Title", "Newbie", ItemTypes.DefaultTitle,0,0));
		loadedItems.Add(ItemTypes.DefaultEmblem, new StoreboughtEmblem("Default Emblem", ItemTypes.DefaultEmblem,0,0, Resources.Load("TexturesMaterials/staryellow") as Texture2D));
		loadedItems.Add(ItemTypes.EmblemTwoYellowStars, new StoreboughtEmblem("Two Yellow Stars Emblem", ItemTypes.EmblemTwoYellowStars, 75000,1000, Resources.Load("TexturesMaterials/staryellowtwo") as Texture2D));
		loadedItems.Add(ItemTypes.EmblemThreeYellowStars, new StoreboughtEmblem("Three Yellow Stars Emblem", ItemTypes.EmblemThreeYellowStars, 350000,1600, Resources.Load("TexturesMaterials/staryellowthree") as Texture2D));
		loadedItems.Add(ItemTypes.EmblemOneRedStar, new StoreboughtEmblem("Red Star Emblem", ItemTypes.EmblemOneRedStar, 1000000,2000, Resources.Load("TexturesMaterials/starred") as Texture2D));
		loadedItems.Add(ItemTypes.TitleApprentice, new StoreboughtTitle("Apprentice Title", "Apprentice" , ItemTypes.TitleApprentice, 85000,1400));
		loadedItems.Add(ItemTypes.TitleMercenary, new StoreboughtTitle("Mercenary Title", "Mercenary" , ItemTypes.TitleMercenary, 650000,1900));
		loadedItems.Add(ItemTypes.TitleMaster, new StoreboughtTitle("Master Title", "Master" , ItemTypes.TitleMaster, 1500000,2200));
		loadedItems.Add(ItemTypes.TitleGrandMaster, new StoreboughtTitle("GrandMaster Title", "GrandMaster" , ItemTypes.TitleGrandMaster, 5000000,2600));
		loadedItems.Add(ItemTypes.BadgeSpoon, new StoreboughtBadge("Spoon Badge", ItemTypes.BadgeSpoon, 10000, Resources.Load("TexturesMaterials/CommodityBuildingBadge/badgespoon") as Texture2D));
		loadedItems.Add(ItemTypes.BadgeCheese, new StoreboughtBadge("Cheese Badge", ItemTypes.BadgeCheese, 50000, Resources.Load("TexturesMaterials/CommodityBuildingBadge/badgecheese") as Texture2D));
		loadedItems.Add(ItemTypes.BadgeBanana, new StoreboughtBadge("Banana Badge", ItemTypes.BadgeBanana, 75000, Resources.Load("TexturesMaterials/CommodityBuildingBadge/badgebanana") as Texture2D));
		loadedItems.Add(ItemTypes.BadgeSword, new StoreboughtBadge("Sword Badge", ItemTypes.BadgeSword, 125000, Resources.Load("TexturesMaterials/CommodityBuildingBadge/badgesword") as Texture2D));
		loadedItems.Add(ItemTypes.BadgeShield, new StoreboughtBadge("Shield Badge", ItemTypes.BadgeShield, 250000, Resources.Load("TexturesMaterials/CommodityBuildingBadge/badgeshield") as Texture2D));
		loadedItems.Add(ItemTypes.BadgeFire, new StoreboughtBadge("Fire Badge", ItemTypes.BadgeFire, 500000, Resources.Load("TexturesMaterials/CommodityBuildingBadge/badgefire") as Texture2D));
		
		Items = loadedItems;
	}
}

/// <summary>
/// Base for catalogue entries: name, coin cost, rating requirement and item code. Ownership is
/// found by matching the item code in Store.PurchasedItems, not by reference.
/// </summary>
public abstract class StoreItem
{
	public string Name;
	public int Cost;
	public int RatingRequirement;
	public ItemTypes ItemType;
	public bool HasBeenPurchased
	{
		get
		{
			return Store.PurchasedItems.Any(i => i.ItemType == ItemType);
		}
	}
	public abstract void DrawForStore();
	public abstract void DrawForInventory();
	
	/// <summary>
	/// Look up the free default entries, so Store.Items must already be loaded.
	/// </summary>
	public static StoreboughtEmblem DefaultEmblem
	{
		get { return Store.Items[ItemTypes.DefaultEmblem] as StoreboughtEmblem; }
	}
	public static StoreboughtTitle DefaultTitle
	{
		get { return Store.Items[ItemTypes.DefaultTitle] as StoreboughtTitle; }
	}
	
}
/// <summary>
/// Title item: TitleText is the prefix in Player.Name, and using it sets the target's
/// SelectedTitle.
/// </summary>
public class StoreboughtTitle : StoreItem, IUsable
{
	public string TitleText;
	public StoreboughtTitle(string name, string titleText, ItemTypes itemType, int cost, int ratingRequirement)
	{
		Name = name;
		TitleText = titleText;
		ItemType = itemType;
		Cost = cost;
		RatingRequirement = ratingRequirement;
	}

	public void UseItem(Player target)
	{
		target.SelectedTitle = this;
	}

	public override void DrawForStore()
	{
		// Previews the title in front of the local player's username.
		GUILayout.Box(TitleText + " " + World.MeInfo.Username,GUILayout.Width(200));
	}

	public override void DrawForInventory()
	{
		GUILayout.BeginHorizontal();
		// Turns off box stretching so this one box fits its text, then sets it back to true,
		// because GUI.skin is shared by every later IMGUI call.
		GUI.skin.box.stretchWidth = false;
		GUILayout.Box("Title : " + TitleText + " " + World.MeInfo.Username);
		GUI.skin.box.stretchWidth = true;
		if (GUILayout.Button("Use this title", GUILayout.Width(150)))
		{
			World.MRPC("ReqUseItem", (byte) ItemType);
		}
		GUILayout.EndHorizontal();
		
	}
}
/// <summary>
/// Emblem image item; using it sets the target's SelectedEmblem.
/// </summary>
public class StoreboughtEmblem : StoreItem, IUsable
{
	public Texture2D Emblem;
	public StoreboughtEmblem(string name, ItemTypes itemType, int cost, int ratingRequirement, Texture2D icon)
	{
		Name = name;
		Emblem = icon;
		ItemType = itemType;
		Cost = cost;
		RatingRequirement = ratingRequirement;
	}

	public void UseItem(Player target)
	{
		target.SelectedEmblem = this;
	}

	public override void DrawForStore()
	{
		GUILayout.Box(Emblem,GUILayout.Width(200), GUILayout.Height(32));
	}

	public override void DrawForInventory()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label(Emblem, GUILayout.Width(32), GUILayout.Height(32));
		if (GUILayout.Button("Use this icon", GUILayout.Width(150)))
		{
			World.MRPC("ReqUseItem", (byte)ItemType);
		}
		GUILayout.EndHorizontal();
	}
}
/// <summary>
/// Badges always have a rating requirement of 0 and do not implement IUsable, so they cannot be
/// equipped through UpdateItemUsed. The inventory draws them the same way as the shop.
/// </summary>
public class StoreboughtBadge : StoreItem
{
	public Texture2D Emblem;
	public StoreboughtBadge(string name, ItemTypes itemType, int cost, Texture2D icon)
	{
		Emblem = icon;
		Name = name;
		ItemType = itemType;
		Cost = cost;
		RatingRequirement = 0;
	}



	public override void DrawForStore()
	{
		GUILayout.Box(Emblem,GUILayout.Width(200), GUILayout.Height(32));
	}

	public override void DrawForInventory()
	{
		DrawForStore();
	}
}
