/*
 * Purchased passes a bought good to the OnGlobalPurchased subscribers; with none, nothing happens.
 */
using System;
using Mimenia.SDK.IAP;

namespace Mimenia.SDK.Items {
    public static class PlayerItems {
        public static event Action<VirtualGood> OnGlobalPurchased;

        public static void Purchased(VirtualGood pGood) {
            if (OnGlobalPurchased != null)
                OnGlobalPurchased(pGood);
        }
    }
}
