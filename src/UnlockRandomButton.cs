/// <summary>
/// The shop's random unlock button; it keeps its afford state exactly like a car's buy button.
/// </summary>
public class UnlockRandomButton : MarketBuyButton
{
}
