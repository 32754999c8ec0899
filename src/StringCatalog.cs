using System.Collections.Generic;


/// <summary>
/// Text catalogue loaded from a data file. Lookups take two integer keys.
/// </summary>
internal sealed class StringCatalog : DataFileReader
{
    // Fields
    private List<PlayerStats> entries = new List<PlayerStats>();

    public bool LoadStrings(string lp)
    {
        return TryLoad(lp + StringDecoder.tg(1912869573), ref this.entries);
    }


    /// <summary>
    /// Callers set control captions directly from the result, so a key that is not found gives
    /// whatever FindTextMatch returns.
    /// </summary>
    public string GetString(int lp, int le)
    {
        return FindTextMatch(entries, lp, le);
    }
    /// <summary>
    /// Falls back to lz when the match is empty.
    /// </summary>
    public string GetStringOrDefault(int lp, int le, string lz)
    {
        string str = FindTextMatch(entries, lp, le);
        if (str.Length > 0)
        {
            return str;
        }
        return lz;
    }
}
