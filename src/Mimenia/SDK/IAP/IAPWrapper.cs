using Billing;
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK.IAP {
    public static class IAPWrapper {
        /// <summary>
        /// Asks the store for the bundle; only a paid purchase adds to BuySum and is reported.
        /// </summary>
        public static void Purchase(string pTag) {
            VirtualGood good = BankBundles.getByTag(pTag);
            if (good == null || !BillingService.Purchase(pTag))
                return;

            BankBundles.BuySum += Mathf.RoundToInt(good._price);
            PlayerItems.Purchased(good);
        }
    }
}
