/// <summary>
/// Enum type for market item state; it declares no named members.
/// </summary>
public enum MarketItemState
{
}
