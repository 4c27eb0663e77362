/// <summary>
/// What the store view is showing.
/// </summary>
public enum StoreViewType
{
	ViewingStore,
	ViewingPurchasedItems,
	ViewingItemPurchased,
	ViewingItemUsed
}
