using System.Collections.Generic;

/// <summary>
/// Notice texts read from a data file with DataFileReader. A notice is looked up by its type, and
/// its sound is the file named by that type.
/// </summary>
internal sealed class EntryCatalog : DataFileReader
{
    private List<PlayerStats> entries = new List<PlayerStats>();

    public bool LoadEntries(string path)
    {
        return TryLoad(path, ref this.entries);
    }

    /// <summary>
    /// Sets text to the notice's text and returns its sound file name, for example "3.wav".
    /// </summary>
    public string ReadNotice(int type, ref string text)
    {
        text = FindText(this.entries, type);
        return type.ToString() + ".wav";
    }
}
