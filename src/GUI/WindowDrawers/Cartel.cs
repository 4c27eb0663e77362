/*
 * Draws the market window with Unity's immediate-mode GUILayout, so every method here runs again
 * on each GUI event. DrawEconomyWindow draws a Close button and a tab row, then switches on
 * MDisplay to one of seven panels. The panels read World.Sales, World.MySavings and World.Players,
 * and they act only by sending named requests through World.WRPC; no sale or offer is changed
 * locally. State that must outlast a frame lives in static fields: scroll positions, the sell
 * form, the offer sliders and SelectedSale. The offer panels read SelectedSale, so it has to be
 * set before MDisplay switches to one of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal static class Market
{
    /// <summary>
    /// Starts as the zero-valued commodity list from Commodities.GetZeroValues.
    /// </summary>
    private static readonly List<Commodity> TotalAmountTraded = Commodities.GetZeroValues().CommodityList;

    /// <summary>
    /// Holds the offer slider value for each commodity type, as a float so the slider can move
    /// smoothly. TakeOffer resets each value to 0 once an offer is taken.
    /// </summary>
    private static readonly Dictionary<int, float> OfferValues = new Dictionary<int, float>();

    /// <summary>
    /// Gives the order in which the offer sliders are drawn. Every entry must also be a key of
    /// OfferValues, because DrawOfferSliders indexes the dictionary with it.
    /// </summary>
    private static readonly List<int> OfferTypes = new List<int>();

    private static MarketDisplay mDisplay;
    private static Vector2 OtherSalesScroll = Vector2.zero;
    private static Vector2 MySalesScroll = Vector2.zero;
    private static Vector2 MySaleOffersScroll = Vector2.zero;
    private static Vector2 OtherSaleOffersScroll = Vector2.zero;
    private static Vector2 OutgoingOffersScroll = Vector2.zero;
    /// <summary>
    /// The sell form's note, amount and type are kept here between frames. The type starts at 1,
    /// and the sell panel looks that type up in Commodity.Icons and MySavings before any button is
    /// pressed.
    /// </summary>
    private static string CommoditySellNote = string.Empty;
    private static float CommoditySellAmount = 0f;
    private static int CommoditySellType = 1;
    /// <summary>
    /// Set when a sale's Make Offer or View Offers button is clicked. The offer panels dereference
    /// it without a null check.
    /// </summary>
    internal static Sale SelectedSale;


    /// <summary>
    /// Runs once, before the class is first used, and gives both offer collections one entry per
    /// commodity type, each at 0, in the same order.
    /// </summary>
    static Market()
    {
        foreach (Commodity c in Commodities.GetZeroValues())
        {
            OfferValues.Add(c.CommodityType, 0f);
            OfferTypes.Add(c.CommodityType);
        }
    }

    private static void ClearAmoutTradedHistory()
    {
        // Subtracts int.MaxValue from every traded total.
        TotalAmountTraded.ForEach(a => a.Subtract(int.MaxValue));
    }

    private static void ProcessCompletedSaleForStats()
    {
    }

    internal static MarketDisplay MDisplay
    {
        get { return mDisplay; }
        // Each assignment plays the menu sound, even if the value does not change, so each panel
        // switch plays it once.
        set
        {
            mDisplay = value;
            GameAudio.PlaySound(GameAudio.MenuInteraction);
        }
    }

    internal static void DrawEconomyWindow(int windowID)
    {
        // Drawing goes on for the rest of this frame after Close is clicked.
        if (GUILayout.Button("Close", GUILayout.Height(27)))
        {
            GUIHandler.LWDisplay = LeftWindowDisplay.None;
        }
        GUILayout.BeginHorizontal();
        // While one of the two sales lists is shown, Sales swaps between them; from any other
        // panel it opens OtherSales. For example, MySales goes to OtherSales, and MakeSale also
        // goes to OtherSales. Because the buttons form an else-if chain, the buttons after the
        // clicked one are not drawn on that frame.
        if (GUILayout.Button("Sales", GUILayout.Height(27)))
        {
            if (MDisplay == MarketDisplay.MySales || MDisplay == MarketDisplay.OtherSales)
            {
                MDisplay = (MDisplay == MarketDisplay.OtherSales) ? MarketDisplay.MySales : MarketDisplay.OtherSales;
            }
            else
            {
                MDisplay = MarketDisplay.OtherSales;
            }
        }
        else if (GUILayout.Button("Sell", GUILayout.Height(27)))
        {
            MDisplay = MarketDisplay.MakeSale;
        }
        else if (GUILayout.Button("Outgoing Offers", GUILayout.Height(27)))
        {
            MDisplay = MarketDisplay.AllOutgoingOffers;
        }
        GUILayout.EndHorizontal();
        
        // There is no default case, so any other display value draws only the tab row.
        switch (MDisplay)
        {
            case MarketDisplay.OtherSales:
                DisplayOtherSales();
                break;
            case MarketDisplay.MySales:
                DisplayMySales();
                break;
            case MarketDisplay.MakeOfferParameters:
                DisplayMakeOfferParameters();
                break;
            case MarketDisplay.MakeSale:
                DisplayMakeSale();
                break;
            case MarketDisplay.OffersForMySale:
                DisplayOffersForMySale();
                break;
            case MarketDisplay.OffersForOtherSale:
                DisplayOffersForOtherSale();
                break;
            case MarketDisplay.AllOutgoingOffers:
                DisplayAllOutgoingOffers();
                break;
        }
    }

    private static void DisplayMySales()
    {
        if (GUILayout.Button("Other Sales", GUILayout.Height(27)))
        {
            MDisplay = MarketDisplay.OtherSales;
        }
        MySalesScroll = GUILayout.BeginScrollView(MySalesScroll);
        // The filter runs again on every frame, so the list follows World.Sales as it changes.
        foreach (Sale s in World.Sales.Values.Where(s => s.IsMine))
        {
            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            s.CommodityForSale.DrawLabel();
            GUILayout.EndVertical();
            GUILayout.BeginVertical();
            if (GUILayout.Button("Cancel Sale", GUILayout.Height(20)))
            {
                GameAudio.PlaySound(GameAudio.MenuInteraction);
                // Only sends the request; the sale stays listed until World.Sales changes.
                World.WRPC("ReqAbortSale", s.SaleID);
            }
            else if (GUILayout.Button("View Offers ( " + (s.Offers.Count).ToString() + " ) ", GUILayout.Height(20)))
            {
                SelectedSale = s;
                MDisplay = MarketDisplay.OffersForMySale;
            }
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
            GUILayout.BeginHorizontal();
            GUILayout.Box(s.SaleNote);
            GUILayout.EndHorizontal();
        }
        GUILayout.EndScrollView();
    }

    private static void DisplayOtherSales()
    {
        if (GUILayout.Button("My Sales", GUILayout.Height(27)))
        {
            MDisplay = MarketDisplay.MySales;
        }
        OtherSalesScroll = GUILayout.BeginScrollView(OtherSalesScroll);
        foreach (Sale s in World.Sales.Values.Where(s => !s.IsMine))
        {
            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            s.CommodityForSale.DrawLabel();
            GUILayout.EndVertical();
            GUILayout.BeginVertical();
            if (GUILayout.Button("Make Offer", GUILayout.Height(20)))
            {
                SelectedSale = s;
                MDisplay = MarketDisplay.MakeOfferParameters;
            }
            else if (GUILayout.Button("View Offers ( " + (s.Offers.Count).ToString() + " ) ", GUILayout.Height(20)))
            {
                SelectedSale = s;
                MDisplay = MarketDisplay.OffersForOtherSale;
            }
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
            GUILayout.Box("Seller: " + World.Players[s.Seller.ID].Username);
            // The note box is drawn only when the note is not empty; the MySales list always draws
            // it.
            if (s.SaleNote != string.Empty)
            {
                GUILayout.Box(s.SaleNote);
            }
            GUILayout.Space(5);
        }
        GUILayout.EndScrollView();
    }

    private static void DisplayMakeSale()
    {
        // i counts the buttons in the current row. The row closes after three, so seven
        // commodities are laid out as rows of 3, 3 and 1.
        int i = 0;
        GUILayout.BeginHorizontal();
        foreach (Commodity c in World.MySavings)
        {
            if (GUILayout.Button(new GUIContent(" " + c.Amount.ToString(), Commodity.Icons[c.CommodityType]), GUILayout.Height(40), GUILayout.Width(116)))
            {
                // The amount goes back to 0 so that it cannot stay above the savings of the newly
                // chosen type.
                CommoditySellType = c.CommodityType;
                CommoditySellAmount = 0;
            }
            i++;
            if (i == 3)
            {
                i = 0;
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(10f);
        GUILayout.Box(new GUIContent(" " + ((int)CommoditySellAmount).ToString(), Commodity.Icons[CommoditySellType]), GUILayout.Height(40), GUILayout.Width(86));
        // The slider's maximum is what MySavings holds of the chosen type. The float is truncated
        // wherever it is shown or sent, so 12.7 appears and is sent as 12.
        CommoditySellAmount = GUILayout.HorizontalSlider(CommoditySellAmount, 0, World.MySavings.FindCommodity(CommoditySellType).Amount);
        GUILayout.BeginHorizontal();
        GUILayout.Box("Note:", GUILayout.Width(75));
        // The note is limited to 30 characters.
        CommoditySellNote = GUILayout.TextField(CommoditySellNote, 30); 
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Sell", GUILayout.Height(27)))
        {
            GameAudio.PlaySound(GameAudio.MenuInteraction);
            // A slider left below 1, such as 0.9, is sent as 0.
            World.WRPC("ReqAddSale", CommoditySellType, (int)CommoditySellAmount, CommoditySellNote);
            // The note and amount are cleared after sending, but the chosen type is kept.
            CommoditySellNote = string.Empty;
            CommoditySellAmount = 0;
        }
    }

    private static void DisplayMakeOfferParameters()
    {
        if (GUILayout.Button("View Other Sales", GUILayout.Height(27)))
        {
            MDisplay = MarketDisplay.OtherSales;
        }
        // Relies on SelectedSale having been set by the panel that opened this one.
        SelectedSale.CommodityForSale.DrawLabel();
        DrawOfferSliders(OfferTypes, OfferValues);
        if (GUILayout.Button("Offer", GUILayout.Height(27)))
        {
            // When TakeOffer returns null, the panel stays open and the sliders keep their values.
            Commodities offer = TakeOffer(OfferTypes, OfferValues);
            if (offer == null)
            {
                return;
            }
            // The offer is serialized with MakeData and sent with the sale's ID.
            World.WRPC("ReqAddOffer", SelectedSale.SaleID, offer.MakeData());
            MDisplay = MarketDisplay.OtherSales;
        }
    }

    // Draws a slider for each of these commodity types, two a row, up to what I have.
    internal static void DrawOfferSliders(List<int> types, Dictionary<int, float> values)
    {
        // Lays the sliders out two to a row, so five types give rows of 2, 2 and 1.
        int i = 0;
        GUILayout.BeginHorizontal();
        foreach (int commodityType in types)
        {
            GUILayout.Box(Commodity.Icons[commodityType], GUILayout.Width(32),GUILayout.Height(32));
            GUILayout.Box(((int)values[commodityType]).ToString(), GUILayout.Width(64), GUILayout.Height(32));
            // Writing the value back into the dictionary keeps it between frames. The maximum is
            // the current savings of that type, so each slider stops at what the player holds.
            values[commodityType] = GUILayout.HorizontalSlider(values[commodityType], 0, World.MySavings.FindCommodity(commodityType).Amount);
            i++;
            if (i == 2)
            {
                i = 0;
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
            }
        }
        GUILayout.EndHorizontal();
    }

    // The sliders' values as commodities, the sliders set back to 0; null when they offer nothing.
    internal static Commodities TakeOffer(List<int> types, Dictionary<int, float> values)
    {
        // A value under 1 counts as nothing because it would truncate to 0 below.
        if (values.Values.All(amount => amount < 1))
        {
            return null;
        }
        // Starts from a zero-valued set so that FindCommodity can find every type.
        Commodities offer = Commodities.GetZeroValues();
        foreach (int commodityType in types)
        {
            // Truncates the slider value and then resets the slider, so the next offer starts
            // empty.
            offer.FindCommodity(commodityType).Set((int)values[commodityType]);
            values[commodityType] = 0;
        }
        // Drops the types left at 0. For example, with one slider at 3.6 and the rest at 0, the
        // offer holds only that type, with an amount of 3.
        offer.RemoveZeroValues();
        return offer;
    }

    private static void DisplayOffersForMySale()
    {
        if (GUILayout.Button("View My Sales", GUILayout.Height(27)))
        {
            MDisplay = MarketDisplay.MySales;
        }
        SelectedSale.CommodityForSale.DrawLabel();
        MySaleOffersScroll = GUILayout.BeginScrollView(MySaleOffersScroll);
        // The buttons only send requests, so the Offers collection is not modified while it is
        // enumerated here.
        foreach (ClientOffer o in SelectedSale.Offers.Values)
        {
            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            GUILayout.Box("Offerer: " + World.Players[o.Offerer.ID].Username);
            GUILayout.EndHorizontal();
            foreach (Commodity c in o.OfferedCommodities)
            {
                c.DrawLabel();
            }
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Accept", GUILayout.Height(27)))
            {
                World.WRPC("ReqAcceptOffer", SelectedSale.SaleID, o.OfferID);
                MDisplay = MarketDisplay.MySales;
            }
            else if (GUILayout.Button("Decline", GUILayout.Height(27)))
            {
                // Declining the last offer returns to MySales, and the setter plays the sound.
                // Otherwise the panel stays open and the sound is played directly, so it plays
                // once either way.
                if (SelectedSale.Offers.Count == 1)
                {
                    MDisplay = MarketDisplay.MySales;
                }
                else
                {
                    GameAudio.PlaySound(GameAudio.MenuInteraction);
                }
                World.WRPC("ReqDeclineOffer", SelectedSale.SaleID, o.OfferID);
            }
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
            GUILayout.Space(5);
        }
        GUILayout.EndScrollView();
    }

    private static void DisplayOffersForOtherSale()
    {
        if (GUILayout.Button("Other Sales", GUILayout.Height(27)))
        {
            MDisplay = MarketDisplay.OtherSales;
        }
        SelectedSale.CommodityForSale.DrawLabel();
        if (GUILayout.Button("Make Offer", GUILayout.Height(27)))
        {
            MDisplay = MarketDisplay.MakeOfferParameters;
        }
        OtherSaleOffersScroll = GUILayout.BeginScrollView(OtherSaleOffersScroll);
        foreach (ClientOffer o in SelectedSale.Offers.Values)
        {
            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            GUILayout.Box("Offerer: " + World.Players[o.Offerer.ID].Username);
            GUILayout.EndHorizontal();
            foreach (Commodity c in o.OfferedCommodities)
            {
                c.DrawLabel();
            }
            // Remove is offered only on the player's own offers. It takes the sale ID from the
            // offer's own sale rather than from SelectedSale.
            if (o.IsMine)
            {
                if (GUILayout.Button("Remove", GUILayout.Height(27)))
                {
                    GameAudio.PlaySound(GameAudio.MenuInteraction);
                    World.WRPC("ReqRetractOffer", o.SaleOfferedFor.SaleID, o.OfferID);
                }
            }
            GUILayout.Space(5);
            GUILayout.EndVertical();
        }
        GUILayout.EndScrollView();
    }

    private static void DisplayAllOutgoingOffers()
    {
        OutgoingOffersScroll = GUILayout.BeginScrollView(OutgoingOffersScroll);
        // Lists the player's offers on sales made by others.
        foreach (Sale s in World.Sales.Values.Where((sale) => !sale.IsMine))
        {
            var offers = s.Offers.Values.Where((o) => o.IsMine);
            // Skips sales that have none of the player's offers.
            if (offers.Count() == 0)
            {
                continue;
            }
            foreach (ClientOffer o in offers)
            {
                // Each offer is drawn with the sale's commodity, seller, note and offered goods,
                // followed by a Remove button.
                o.SaleOfferedFor.CommodityForSale.DrawLabel();
                GUILayout.BeginHorizontal();
                GUILayout.Box("Seller: " + World.Players[s.Seller.ID].Username);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Box(s.SaleNote);
                GUILayout.EndHorizontal();
                o.DrawOfferedCommodities();
                if (GUILayout.Button("Remove", GUILayout.Height(27)))
                {
                    GameAudio.PlaySound(GameAudio.MenuInteraction);
                    World.WRPC("ReqRetractOffer", o.SaleOfferedFor.SaleID, o.OfferID);
                }
                GUILayout.Space(5);
            }
        }
        GUILayout.EndScrollView();
    }
}
