/// <summary>
/// One message row from the server; the list shows its Label.
/// </summary>
public sealed class LabeledValue
{
    public int Id;
    public string Label;
    public int Rank;
    public int Weight;

    public override string ToString()
    {
        return this.Label;
    }
}
