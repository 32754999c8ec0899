/// <summary>
/// Holds five static strings decoded through StringDecoder.tg when the class is first used.
/// </summary>
internal sealed class MessageStrings
{
    // Public Fields
    public static string ValueOne = StringDecoder.tg(1912866429);
    public static string ValueTwo = StringDecoder.tg(1912866211);
    public static string ValueThree = StringDecoder.tg(1912866278);
    public static string ValueFour = StringDecoder.tg(1912866071);
    public static string ValueFive = StringDecoder.tg(1912866143);
}
