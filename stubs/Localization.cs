// Stand-in for the Localization table of the game's UI library (not available here): reads "KEY = text" lines
// from the game's text resource "Localization" on first use. Get answers the key itself when it is missing.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string> table;

    public static bool Exists(string key)
    {
        return Table().ContainsKey(key);
    }

    public static string Get(string key)
    {
        string text;
        return Table().TryGetValue(key, out text) ? text : key;
    }

    static Dictionary<string, string> Table()
    {
        if (table == null)
        {
            table = new Dictionary<string, string>();
            TextAsset asset = (TextAsset)Resources.Load("Localization");
            foreach (string line in asset == null ? new string[0] : asset.text.Split('\n'))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                {
                    table[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
        }
        return table;
    }
}
