/// <summary>
/// Holds three static label strings decoded through StringDecoder.tg when the class is first used.
/// </summary>
internal sealed class ConfigStrings
{
    // Public Fields
    public static string LabelPrimary = StringDecoder.tg(1912895538);
    public static string LabelSecondary = StringDecoder.tg(1912895604);
    public static string LabelTertiary = StringDecoder.tg(1912866721);
}
