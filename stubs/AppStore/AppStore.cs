// Stand-in for the app store's billing backend: no store, no payment. Every purchase request is
// answered at once as unpaid, unless a test itself sets PaysPurchases.
using System;

namespace AppStoreStandIn
{
    public static class AppStore
    {
        /// <summary>
        /// Off by default; only a test's own call may turn it on.
        /// </summary>
        public static bool PaysPurchases;

        /// <summary>
        /// Answers the request with the product id and whether it was paid.
        /// </summary>
        public static void Purchase(string productId, Action<string, bool> onResult)
        {
            Console.WriteLine("[app store] purchase " + productId + ": " + (PaysPurchases ? "paid" : "unpaid"));
            onResult(productId, PaysPurchases);
        }
    }
}
