/*
 * Pairs a set of offered commodities with the offering player, an offer ID and the sale the offer
 * is made on, and draws those commodities in rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClientOffer
{
	internal ClientOffer(IEnumerable<Commodity> offer, Player offerer, int offerID, Sale saleOfferedFor)
	{ 
		OfferedCommodities = offer; 
		Offerer = offerer;
		OfferID = offerID;
		SaleOfferedFor = saleOfferedFor;
	} 
	internal IEnumerable<Commodity> OfferedCommodities;
	internal Player Offerer;
	internal int OfferID;
	internal Sale SaleOfferedFor;
	internal bool IsMine
	{
		get
		{
			return Offerer.ID==World.MeInfo.ID;
		}
	}
	internal void DrawOfferedCommodities()
	{

		var i = 0;
		GUILayout.BeginHorizontal();
		foreach (var commodity in OfferedCommodities)
		{
			commodity.DrawLabel();
			i++;
			// The counter resets after every third label and starts a new row, so seven
			// commodities give rows of 3, 3 and 1.
			if (i == 3)
			{
				i = 0;
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				
			}
		}
		GUILayout.EndHorizontal();
	}

}
