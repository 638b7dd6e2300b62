using System.Collections.Generic;

namespace Mimenia.SDK.IAP {
    /// <summary>The store's bundles, and what the player has paid so far.</summary>
    public static class BankBundles {
        public static List<VirtualGood> bundles = new List<VirtualGood>();
        public static long BuySum;

        public static VirtualGood getByTag(string pTag) {
            return bundles.Find(good => good.tag == pTag);
        }
    }
}
