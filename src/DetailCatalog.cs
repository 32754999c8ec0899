using System.Collections.Generic;

/// <summary>
/// Rows read from a data file with DataFileReader.
/// </summary>
internal sealed class DetailCatalog : DataFileReader
{
    private List<PlayerStats> entries = new List<PlayerStats>();

    public bool LoadAllEntries(string path)
    {
        return TryLoad(path, ref this.entries);
    }
}
