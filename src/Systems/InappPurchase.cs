using System;
using AppStoreStandIn;

/// <summary>
/// In-app payments through the app store's billing; the result comes back as an event with the
/// product id.
/// </summary>
public class InappPurchase : BaseThirdParty
{
    public event Action<string> onPurchaseComplete;
    public event Action<string> onPurchaseFailed;

    public void BuyProduct(string productId)
    {
        AppStore.Purchase(productId, OnPurchaseResult);
    }

    private void OnPurchaseResult(string productId, bool paid)
    {
        if (paid)
        {
            onPurchaseComplete?.Invoke(productId);
        }
        else
        {
            onPurchaseFailed?.Invoke(productId);
        }
    }
}
