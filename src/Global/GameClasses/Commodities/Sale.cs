/*
 * Describes one commodity a player has put up for sale, with the seller's note and the offers made
 * on it, keyed by offer ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sale
{
	internal Sale(Commodity forSale, Player seller, int id, string saleNote)
	{
		CommodityForSale = forSale;
		Seller = seller;
		SaleID = id;
		SaleNote = saleNote;
	}
	internal Dictionary<int, ClientOffer> Offers = new Dictionary<int, ClientOffer>();
	internal Commodity CommodityForSale;
	internal Player Seller;
	internal int SaleID;
	internal string SaleNote;
	internal bool IsMine
	{
		get
		{
			return Seller.ID == World.MeInfo.ID;
		}
	}
	/// <summary>
	/// Counts offers made by the local player and returns true if there is at least one; with no
	/// offers it returns false.
	/// </summary>
	internal bool ContainsOffersFromMe
	{
		get
		{
			int i = 0;
			foreach (var offer in Offers.Values)
			{
				if (offer.IsMine)
				{
					i++;
				}
			}
			return i > 0;
		}
	}

}
