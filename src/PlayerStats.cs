/*
 * Plain data holder for four integer keys and a label, with no behaviour of its own.
 */
#pragma warning disable 1591


internal sealed class PlayerStats {
    public int FirstKey;
    public int SecondKey;
    public int ThirdKey;
    public int FourthKey;
    public string Label;
    public PlayerStats ()
    {
    }
}
