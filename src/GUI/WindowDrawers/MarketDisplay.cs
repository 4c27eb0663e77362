/// <summary>
/// Lists seven market views: sales, offers and the forms to make them.
/// </summary>
public enum MarketDisplay
{
    OtherSales,
    MySales,
    MakeOfferParameters,
    MakeSale,
    OffersForMySale,
    OffersForOtherSale,
    AllOutgoingOffers
}
