using Billing;
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK.IAP {
    public static class IAPWrapper {
        // Asks the store; only a paid purchase adds to BuySum and is reported.
        public static void Purchase(string pTag) {
            VirtualGood good = BankBundles.getByTag(pTag);
            if (good == null || !BillingService.Purchase(pTag))
                return;

            BankBundles.BuySum += Mathf.RoundToInt(good._price);
            PlayerItems.Purchased(good);
        }
    }
}
