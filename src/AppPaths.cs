/// <summary>
/// Holds five static path strings, each produced by StringDecoder.tg from a numeric key when the
/// class is first used.
/// </summary>
internal sealed class AppPaths
{
    public AppPaths() { }
    static public string ConfigPath = StringDecoder.tg(1912866447);
    static public string LogPath = StringDecoder.tg(1912866494);
    static public string CachePath = StringDecoder.tg(1912866513);
    static public string ProfilePath = StringDecoder.tg(1912866334);
    static public string BackupPath = StringDecoder.tg(1912866352);
}
