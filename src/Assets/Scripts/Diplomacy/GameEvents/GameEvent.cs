/*
 * Event classes that each turn a diplomacy or market happening into a message line passed to the
 * GameEvent base constructor, keeping only what they later need. Some override SelectEvent to
 * switch the left window to the market or event view, and some override DrawEvent to add details
 * beneath the base drawing. Selecting an offer event sets Market.SelectedSale before changing the
 * displays, so the market view opens on that sale.
 */
using System.Linq;
using UnityEngine;

internal class GESaleAborted : GameEvent {
    private readonly Sale SaleAborted;
    /// <summary>
    /// The message counts all declined offers and, separately, those whose IsMine flag is set.
    /// </summary>
    internal GESaleAborted(Sale saleAborted) : base(saleAborted.Seller.Username + " aborted sale for " + saleAborted.CommodityForSale.Amount + " " + saleAborted.CommodityForSale.Name + ", " + saleAborted.Offers.Count + " offer(s) declined " + " ( " + saleAborted.Offers.Values.Count(o => o.IsMine) + " are offers from you ) ", true) { SaleAborted = saleAborted; }
    internal override void DrawEvent(int windowID) {
        base.DrawEvent(windowID);
        GUILayout.Box(SaleAborted.Seller.Username + " declined " + SaleAborted.Offers.Values.Count + " offer(s) for");
        SaleAborted.CommodityForSale.DrawLabel();
        // One box per declined offer, followed by the commodities that offer put up; the local
        // player's own offer is recognised by matching its offerer ID with World.MeReference.
        foreach (ClientOffer offer in SaleAborted.Offers.Values) {
            GUILayout.Box(offer.Offerer.ID == World.MeReference.ID ? "Declined your offer" : "Declined offer from " + offer.Offerer.Username);
            offer.DrawOfferedCommodities();
        }
    }
}

internal class GEOfferRecievedForOtherSale : GameEvent {
    private readonly Sale Sale;
    internal GEOfferRecievedForOtherSale(Sale sale, ClientOffer offer) : base(sale.Seller.Username + " recieved offer from " + offer.Offerer.Username + " for " + sale.CommodityForSale.Amount + " " + sale.CommodityForSale.Name, true) {
        Sale = sale;
    }
    /// <summary>
    /// Does not call base.SelectEvent; it only points the market at this sale and opens the offers
    /// view.
    /// </summary>
    internal override void SelectEvent() {
        Market.SelectedSale = Sale;
        GUIHandler.LWDisplay = LeftWindowDisplay.Market;
        Market.MDisplay = MarketDisplay.OffersForMySale;
    }
}

internal class GEOfferRecievedForMySale : GameEvent {
    private readonly Sale Sale;
    internal GEOfferRecievedForMySale(Sale sale, ClientOffer offer) : base("Offer recieved from " + offer.Offerer.Username + " for your sale of " + sale.CommodityForSale.Amount + " " + sale.CommodityForSale.Name, true) { Sale = sale; }
    internal override void SelectEvent() {
        // The sale may have been removed since the event was made, so it is looked up by SaleID
        // first; if it is gone, only a chat message is added.
        if (World.Sales.ContainsKey(Sale.SaleID)) {
            Market.SelectedSale = Sale;
            GUIHandler.LWDisplay = LeftWindowDisplay.Market;
            Market.MDisplay = MarketDisplay.OffersForMySale;
        } else World.ChatMessages.AddMessage("Sale doesn't exist");
    }
}

internal class GEAllianceRequested : GameEvent {
    private readonly Player Requester;
    private readonly int RequestID;
    internal GEAllianceRequested(Player requester, int requestID) : base(requester.Username + " has requested an alliance ", true) {
        Requester = requester;
        RequestID = requestID;
    }
    internal override void SelectEvent() {
        base.SelectEvent();
        GUIHandler.LWDisplay = LeftWindowDisplay.Event;
    }
    /// <summary>
    /// Draws the request as a short letter with Accept and Decline buttons.
    /// </summary>
    internal override void DrawEvent(int windowID) {
        base.DrawEvent(windowID);
        GUILayout.Label("Dear " + World.MeInfo.Username + "\n\n");
        GUILayout.Label("Be my ally\n\n");
        GUILayout.Label("\t- " + Requester.Username);
        GUILayout.BeginHorizontal();
        // GUILayout.Button is true only on the frame it is clicked, so each click sends one
        // request carrying the stored RequestID.
        if (GUILayout.Button("Accept")) World.WRPC("ReqAcceptAllianceRequest", RequestID);
        if (GUILayout.Button("Decline")) World.WRPC("ReqDeclineAllianceRequest", RequestID);
        GUILayout.EndHorizontal();
    }
}

internal class GEAllianceRequestDeclined : GameEvent {
    internal GEAllianceRequestDeclined(Player decliner) : base(decliner.Username + " declined your alliance request", false) { }
}

internal class GEAllianceDeclared : GameEvent {
    /// <summary>
    /// When either player is the local one, "You" or "you" replaces that player's name.
    /// </summary>
    internal GEAllianceDeclared(Player playerA, Player playerB) : base((playerA.IsMe ? "You" : playerA.Username) + " formed an alliance with " + (playerB.IsMe ? "you" : playerB.Username), false) { }
}

internal class GEWarDeclared : GameEvent {
    internal GEWarDeclared(Player playerA, Player playerB) : base((playerA.IsMe ? "You" : playerA.Username) + " declared war with " + (playerB.IsMe ? "you" : playerB.Username), false) { }
}
