/*
 * Shows whether a market purchase is affordable by setting the background to full alpha or dimming
 * it to 0.4 alpha, and remembers the last state so CanAfford can report it.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;

public class MarketBuyButton : RGMonoBehaviour
{
    private bool canAffordToBuy;
    private bool hasSetInitialState;
    [SerializeField]
    private Image buttonBackground;

    private void Start()
    {
        hasSetInitialState = false;
    }

    private void HighlightButton()
    {
        buttonBackground.color = buttonBackground.color.ChangeAlpha(1);
    }

    private void NotEnoughCurrencyState()
    {
        buttonBackground.color = buttonBackground.color.ChangeAlpha(0.4f);
    }

    /// <summary>
    /// Repeats of the current state are skipped, but the very first call always applies, because
    /// hasSetInitialState stays false until then even if canAfford equals the default false.
    /// </summary>
    public void SetAffordState(bool canAfford)
    {
        if (canAffordToBuy == canAfford && hasSetInitialState)
        {
            return;
        }

        hasSetInitialState = true;
        canAffordToBuy = canAfford;

        if (canAffordToBuy)
        {
            HighlightButton();
        }
        else
        {
            NotEnoughCurrencyState();
        }
    }

    public bool CanAfford()
    {
        return canAffordToBuy;
    }
}
