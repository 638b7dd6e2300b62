/*
 * Texts are loaded on the first Get, and each line is split at its first '='. Lines with no '=' or
 * starting with one are skipped, a repeated key keeps its last text, and an unknown key returns
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The game's texts, read once from Resources/Language: a "key=text" line each.</summary>
public static class Language {
    private static Dictionary<string, string> texts;

    public static string Get(string key) {
        if (texts == null) {
            texts = new Dictionary<string, string>();
            foreach (string line in Resources.Load<TextAsset>("Language").text.Split('\n')) {
                int split = line.IndexOf('=');
                // "a = b=c" gives key "a" and text "b=c".
                if (split > 0)
                    texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
            }
        }

        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }
}
