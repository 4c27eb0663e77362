/*
 * Keeps a bounded list of game events and draws the newest ones as boxes or buttons. Each
 * GameEvent subclass builds a one-line summary in its constructor from the players, sales and
 * offers it receives, and most keep those objects for a detail view. Clicking a selectable event
 * calls SelectEvent. By default that stores the event in SelectedGE and switches the left window
 * to the event view, where DrawEvent draws a Close button followed by subclass details. Some
 * subclasses instead open the market or a player's private messages.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

static class DisplayGameEvents
{
    /// <summary>
    /// Oldest first, trimmed like chat history, so it holds at most 151 events.
    /// </summary>
    static List<GameEvent> GEs = new List<GameEvent>();
    internal static GameEvent SelectedGE;


    internal static void AddGE(GameEvent GE)
    {
        if (GEs.Count > 150)
        {
            GEs.RemoveAt(0);
        }
        GEs.Add(GE);
    }

    internal static void ClearEvents()
    {
        GEs.Clear();
    }

    internal static void DrawGEs(int numberOfEvents)
    {
        // Draws newest first. A count of zero or less never reaches 0 in the check below, so every
        // event is drawn.
        for (int i = GEs.Count - 1; i >= 0; i--)
        {
            // Non-selectable events are drawn as plain boxes, so their SelectEvent is never
            // reached from here.
            if (!GEs[i].CanSelect)
            {
                GUILayout.Box(GEs[i].DisplayText);
            }
            else
            {
                if (GUILayout.Button(GEs[i].DisplayText))
                {
                    GEs[i].SelectEvent();
                }
            }
            numberOfEvents--;
            if (numberOfEvents == 0)
            {
                break;
            }
        }
    }

    internal static void DrawEventHistory()
    {


    }


}

abstract class GameEvent
{
    internal readonly string DisplayText;
    internal readonly bool CanSelect;

    internal GameEvent(string displayText, bool canSelect)
    {
        DisplayText = displayText;
        CanSelect = canSelect;
    }

    internal virtual void SelectEvent()
    {
        DisplayGameEvents.SelectedGE = this;
        GUIHandler.LWDisplay = LeftWindowDisplay.Event;
    }

    internal virtual void DrawEvent(int windowID)
    {
        if (GUILayout.Button("Close"))
        {
            // Only hides the left window; SelectedGE keeps pointing at the last selected event.
            GUIHandler.LWDisplay = LeftWindowDisplay.None;
        }
    }
}

class GETributeRecieved : GameEvent
{
    private readonly Player TributeSender;
    private readonly IEnumerable<Commodity> TributeCommodities;

    /// <summary>
    /// The summary text is fixed here. The commodity sequence is stored by reference and enumerated
    /// again on every detail draw.
    /// </summary>
    internal GETributeRecieved(Player tributeSender, IEnumerable<Commodity> tributeCommodities)
        : base("Recieved tribute from : " + tributeSender.Username, true)
    {
        TributeSender = tributeSender;
        TributeCommodities = tributeCommodities;
    }

    internal override void DrawEvent(int windowID)
    {
        base.DrawEvent(windowID);
        GUILayout.Box("Tribute recieved from " + TributeSender.Username);
        foreach (Commodity com in TributeCommodities)
        {
            com.DrawLabel();
        }
    }
}
class GETributeSent : GameEvent
{
    private readonly Player TributeReciever;
    private readonly IEnumerable<Commodity> TributeCommodities;

    internal GETributeSent(Player tributeReciever, IEnumerable<Commodity> tributeCommodities)
        : base("Sent tribute to : " + tributeReciever.Username, true)
    {
        TributeReciever = tributeReciever;
        TributeCommodities = tributeCommodities;
    }

    internal override void DrawEvent(int windowID)
    {
        base.DrawEvent(windowID);
        GUILayout.Box("Sent to " + TributeReciever.Username);
        foreach (Commodity com in TributeCommodities)
        {
            com.DrawLabel();
        }
    }
}

class GEPrivateMessageRecieved : GameEvent
{
    private readonly Player MessageSender;

    internal GEPrivateMessageRecieved(Player messageSender, string message)
        : base("Message recieved from " + messageSender.Username + " " + (message.Length > 12 ? message.Substring(0, 12) + "..." : message), true)
    {
        MessageSender = messageSender;
    }

    /// <summary>
    /// Does not call the base method, so SelectedGE is left unchanged; it opens the sender's
    /// private message view instead.
    /// </summary>
    internal override void SelectEvent()
    {
        World.SelectedPlayer = MessageSender;
        GUIHandler.LWDisplay = LeftWindowDisplay.Information;
        Diplomacy.IDisplay = MainDisplayModes.Players;
        Diplomacy.PDisplay = PlayerDisplayModes.PlayerPrivateMessages;
    }
}

class GEClientDefeated : GameEvent
{
    /// <summary>
    /// Not selectable: it shows only the summary line.
    /// </summary>
    internal GEClientDefeated(Player defeated)
        : base(defeated.Username + " has been defeated!", false)
    { }
}

class GEBuildingConstructed : GameEvent
{
    internal GEBuildingConstructed(Building buildingConstructed)
        : base(buildingConstructed.Owner.Username + " built a " + buildingConstructed.Name, false)
    {
    }

    /// <summary>
    /// Empty override, so selecting this event changes nothing.
    /// </summary>
    internal override void SelectEvent()
    {
    }
}

class GEBuildingSavlaged : GameEvent
{
    internal GEBuildingSavlaged(Building buildingSalvaged)
        :base( buildingSalvaged.Owner.Username + " salvaged a " + buildingSalvaged.Name, false )
    {
    }

    internal override void SelectEvent()
    {
        
    }

}

class GEOtherSaleAdded : GameEvent
{
    private readonly Sale Sale;
    private string ButtonText;

    internal GEOtherSaleAdded(Sale sale)
        : base(sale.Seller.Username +" added a sale for " + sale.CommodityForSale.Amount + " " + sale.CommodityForSale.Name, true)
    {
        Sale = sale;
    }

    internal override void SelectEvent()
    {
        // The sale is looked up by ID in World.Sales, because it may have been completed or
        // removed since the event was recorded.
        if (World.Sales.ContainsKey(Sale.SaleID))
        {
            Market.SelectedSale = Sale;
            GUIHandler.LWDisplay = LeftWindowDisplay.Market;
            Market.MDisplay = MarketDisplay.OffersForOtherSale;
        }
        else
        {
            // On a missing sale the notice goes to chat and the view stays where it is.
            World.ChatMessages.AddMessage("Sale doesn't exist");
            return;
        }
    }
}

class GEOtherOfferAccepted : GameEvent
{
    readonly ClientOffer AcceptedOffer;
    readonly Sale SaleCompleted;

    internal GEOtherOfferAccepted(Sale saleCompleted, ClientOffer acceptedOffer)
        : base(saleCompleted.Seller.Username + " sold " + acceptedOffer.Offerer.Username + " " + saleCompleted.CommodityForSale.Amount + " " + saleCompleted.CommodityForSale.Name + " ( " + (saleCompleted.Offers.Values.Count - 1) + " other offers declined ) ", true)
    {
        AcceptedOffer = acceptedOffer;
        SaleCompleted = saleCompleted;
    }

    internal override void DrawEvent(int windowID)
    {
        base.DrawEvent(windowID);
        GUILayout.Box(SaleCompleted.Seller.Username + " sold " + AcceptedOffer.Offerer.Username);
        SaleCompleted.CommodityForSale.DrawLabel();
        GUILayout.Box(SaleCompleted.Seller.Username + " accepted an offer of");
        AcceptedOffer.DrawOfferedCommodities();
        GUILayout.Box(SaleCompleted.Seller.Username + " declined " + (SaleCompleted.Offers.Values.Count -1 ) +  " offer(s)");
        // Declined offers are found by excluding the accepted OfferID, not by object identity.
        foreach (ClientOffer co in SaleCompleted.Offers.Values.Where(o => o.OfferID != AcceptedOffer.OfferID))
        {
            GUILayout.Box("Declined offer from " + co.Offerer.Username);
            co.DrawOfferedCommodities();
        }
    }
}

class GEMyOfferAccepted : GameEvent
{
    readonly ClientOffer AcceptedOffer;
    readonly Sale SaleCompleted;

    internal GEMyOfferAccepted(Sale saleCompleted, ClientOffer acceptedOffer)
        : base("Your offer was accepted for " + saleCompleted.Seller.Username + "'s sale of " + saleCompleted.CommodityForSale.Amount + " " + saleCompleted.CommodityForSale.Name + " ( " + (saleCompleted.Offers.Count - 1) + " other offers declined ) ", true)
    {
        AcceptedOffer = acceptedOffer;
        SaleCompleted = saleCompleted;
    }

    internal override void DrawEvent(int windowID)
    {
        base.DrawEvent(windowID);
        GUILayout.Box(SaleCompleted.Seller.Username + " sold you");
        SaleCompleted.CommodityForSale.DrawLabel();
        GUILayout.Box("You paid");
        AcceptedOffer.DrawOfferedCommodities();
        // Here the declined count comes from the same OfferID filter used for the list below.
        GUILayout.Box(SaleCompleted.Seller.Username + " declined " + SaleCompleted.Offers.Count(o => o.Value.OfferID != AcceptedOffer.OfferID) + " offer(s)");
        foreach (ClientOffer co in SaleCompleted.Offers.Values.Where(o => o.OfferID != AcceptedOffer.OfferID))
        {
            // Compares player IDs so the local player's own declined offer reads as "your offer".
            GUILayout.Box(co.Offerer.ID == World.MeReference.ID ? "Declined your offer" : "Declined offer from " + co.Offerer.Username);
            co.DrawOfferedCommodities();
        }
    }
}

class GEOtherOfferDeclined : GameEvent
{
    readonly ClientOffer OfferDeclined;
    /// <summary>
    /// Starts as "Select sale" and changes permanently once the sale is found to be gone.
    /// </summary>
    string ButtonText = "Select sale";

    internal GEOtherOfferDeclined(ClientOffer offerDeclined)
        : base(offerDeclined.SaleOfferedFor.Seller.Username + " declined " + offerDeclined.Offerer.Username + "'s offer for their sale of " + offerDeclined.SaleOfferedFor.CommodityForSale.Amount + " " + offerDeclined.SaleOfferedFor.CommodityForSale.Name, true)
    {
        OfferDeclined = offerDeclined;
    }

    internal override void DrawEvent(int windowID)
    {
        base.DrawEvent(windowID);
        if (GUILayout.Button(ButtonText))
        {
            if (World.Sales.ContainsKey(OfferDeclined.SaleOfferedFor.SaleID))
            {
                Market.SelectedSale = OfferDeclined.SaleOfferedFor;
                GUIHandler.LWDisplay = LeftWindowDisplay.Market;
                Market.MDisplay = MarketDisplay.OffersForOtherSale;
            }
            else
            {
                ButtonText = "Sale doesn't exist";
                // Returning here skips the detail boxes for this draw only.
                return;
            }
        }
        GUILayout.Box(OfferDeclined.SaleOfferedFor.Seller.Username + " declined " + OfferDeclined.Offerer.Username + "'s offer for");
        OfferDeclined.SaleOfferedFor.CommodityForSale.DrawLabel();
        GUILayout.Box(OfferDeclined.Offerer.Username + " offered");
        OfferDeclined.DrawOfferedCommodities();
    }
}

class GEMyOfferDeclined : GameEvent
{
    readonly ClientOffer OfferDeclined;
    string ButtonText = "Select sale";

    internal GEMyOfferDeclined(ClientOffer offerDeclined)
        : base("Your offer was declined for " + offerDeclined.SaleOfferedFor.Seller.Username + "'s sale of " + offerDeclined.SaleOfferedFor.CommodityForSale.Amount + " " + offerDeclined.SaleOfferedFor.CommodityForSale.Name, true)
    {
        OfferDeclined = offerDeclined;
    }

    internal override void DrawEvent(int windowID)
    {
        base.DrawEvent(windowID);
        // Same existence check as the other offer events; a failed check relabels the button
        // instead of switching views.
        if (GUILayout.Button(ButtonText))
        {
            if (World.Sales.ContainsKey(OfferDeclined.SaleOfferedFor.SaleID))
            {
                Market.SelectedSale = OfferDeclined.SaleOfferedFor;
                GUIHandler.LWDisplay = LeftWindowDisplay.Market;
                Market.MDisplay = MarketDisplay.OffersForOtherSale;
            }
            else
            {
                ButtonText = "Sale doesn't exist";
                return;
            }
        }
        GUILayout.Box(OfferDeclined.SaleOfferedFor.Seller.Username + " declined your offer for");
        OfferDeclined.SaleOfferedFor.CommodityForSale.DrawLabel();
        GUILayout.Box("You offered");
        OfferDeclined.DrawOfferedCommodities();
    }
}

class GEOfferRetractedFromMySale : GameEvent
{
    readonly ClientOffer OfferRetracted;

    internal GEOfferRetractedFromMySale(ClientOffer offerRetracted)
        : base(offerRetracted.Offerer.Username + " retracted an offer from you for your sale of " + offerRetracted.SaleOfferedFor.CommodityForSale.Amount + " " + offerRetracted.SaleOfferedFor.CommodityForSale.Name, false)
    {
        OfferRetracted = offerRetracted;
    }

    internal override void DrawEvent(int windowID)
    {
        base.DrawEvent(windowID);
        GUILayout.Box(OfferRetracted.Offerer.Username + " offered");
        OfferRetracted.DrawOfferedCommodities();
        GUILayout.Box("but retracted the offer");
    }
}
