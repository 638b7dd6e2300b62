using System;
using System.Collections.Generic;
using Mimenia.SDK.Tools;

/// <summary>
/// The parts of a player's save: each key is saved and loaded by the part subscribed under it.
/// </summary>
public static class PlayerData {
    private class Part {
        public Func<Player, object> save;
        public Action<Player, object> load;
    }

    private static readonly Dictionary<string, Part> parts = new Dictionary<string, Part>();

    /// <summary>
    /// A later subscription under the same key takes the place of the earlier one.
    /// </summary>
    public static void SerializationSubscribe<T>(string pKey, Func<Player, T> pSave, Action<Player, T> pLoad) {
        parts[pKey] = new Part {
            save = player => pSave(player),
            load = (player, data) => pLoad(player, data is T ? (T) data : default(T))
        };
    }

    public static void Load(Player pPlayer, JsonObject pData) {
        foreach (KeyValuePair<string, Part> part in parts) {
            object data;
            if (pData == null || !pData.TryGetValue(part.Key, out data))
                data = null;
            part.Value.load(pPlayer, data);
        }
    }

    /// <summary>
    /// A part that saves null is left out.
    /// </summary>
    public static JsonObject Save(Player pPlayer) {
        JsonObject data = new JsonObject();
        foreach (KeyValuePair<string, Part> part in parts) {
            object value = part.Value.save(pPlayer);
            if (value != null)
                data.Add(part.Key, value);
        }
        return data;
    }
}
