using System;
using System.Collections.Generic;

namespace Mimenia.SDK.Tools {
    public class JsonObject : Dictionary<string, object> {
    }

    public static class JSONHelper {
        /// <summary>The value under pKey as T, or pFallback when the key is missing.</summary>
        public static T Get<T>(JsonObject pData, string pKey, T pFallback) {
            object value;
            if (!pData.TryGetValue(pKey, out value))
                return pFallback;
            return (T) Convert.ChangeType(value, typeof(T));
        }
    }
}
