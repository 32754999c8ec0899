#pragma warning disable 1591


internal sealed class PlayerStats {
    public int Wins;
    public int Draws;
    public int Losses;
    public int Goals;
    public string Label;
    public PlayerStats ()
    {
    }
}
