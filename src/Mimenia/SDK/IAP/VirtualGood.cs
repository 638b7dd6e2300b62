using System;
using System.Globalization;

namespace Mimenia.SDK.IAP {
    /// <summary>A bundle sold in the store: amount of the item id, for _price.</summary>
    [Serializable]
    public class VirtualGood {
        public string tag;
        public int id;
        public int amount;
        public float _price;

        /// <summary>The price as shown to the player.</summary>
        public string price {
            get { return _price.ToString("0.00", CultureInfo.InvariantCulture); }
        }
    }
}
