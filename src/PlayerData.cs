using System;
using System.Collections.Generic;
using Mimenia.SDK.Tools;

/// <summary>The parts of a player's save, each saved and loaded under its own key.</summary>
public static class PlayerData {
    private static readonly Dictionary<string, Func<Player, object>> saves = new Dictionary<string, Func<Player, object>>();
    private static readonly Dictionary<string, Action<Player, object>> loads = new Dictionary<string, Action<Player, object>>();

    // A later subscription under the same key takes the place of the earlier one.
    public static void SerializationSubscribe<T>(string pKey, Func<Player, T> pSave, Action<Player, T> pLoad) {
        saves[pKey] = player => pSave(player);
        loads[pKey] = (player, data) => pLoad(player, data is T ? (T) data : default(T));
    }

    // A part missing from pData gets null.
    public static void Load(Player pPlayer, JsonObject pData) {
        foreach (KeyValuePair<string, Action<Player, object>> load in loads) {
            object data = null;
            if (pData != null)
                pData.TryGetValue(load.Key, out data);
            load.Value(pPlayer, data);
        }
    }

    // A part that saves null is left out.
    public static JsonObject Save(Player pPlayer) {
        JsonObject data = new JsonObject();
        foreach (KeyValuePair<string, Func<Player, object>> save in saves) {
            object value = save.Value(pPlayer);
            if (value != null)
                data.Add(save.Key, value);
        }
        return data;
    }
}
