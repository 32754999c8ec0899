/// <summary>
/// Hidden strings are looked up by key. Nothing is decoded here: each key comes back as its own
/// digits.
/// </summary>
internal static class StringDecoder
{
    public static string tg(int key)
    {
        return key.ToString();
    }

    public static string Decode(int key)
    {
        return tg(key);
    }
}
