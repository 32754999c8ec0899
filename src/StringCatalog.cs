/*
 * Loads text entries from a file named by the given path plus a fixed suffix. It looks up strings
 * by section and item number through FindTextMatch from DataFileReader. Other forms read their
 * labels and prompts here with pairs such as (6, 2).
 */
using System.Collections.Generic;


internal sealed class StringCatalog : DataFileReader
{
    // Fields
    private List<PlayerStats> entries = new List<PlayerStats>();

    public bool LoadStrings(string path)
    {
        // Returns TryLoad's result. The list is passed by ref, so the loader may replace it.
        return TryLoad(path + StringDecoder.tg(1912869573), ref this.entries);
    }


    public string GetString(int section, int item)
    {
        return FindTextMatch(entries, section, item);
    }
    /// <summary>
    /// Returns fallback when the match is empty.
    /// </summary>
    public string GetStringOrDefault(int section, int item, string fallback)
    {
        // Reads .Length on the match, so it relies on FindTextMatch not returning null.
        string str = FindTextMatch(entries, section, item);
        if (str.Length > 0)
        {
            return str;
        }
        return fallback;
    }
}
