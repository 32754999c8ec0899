/*
 * Reads the "side" string from HKEY_CURRENT_USER\software\<key>; CreateSubKey creates a missing
 * subkey, and a missing value gives an empty string.
 */
using Microsoft.Win32;

/// <summary>
/// レジストリアクセス用の
/// </summary>
public sealed class RegistryReader
{
    /// <summary>
    /// RegistryKeyクラス
    /// のオブジェクト
    /// </summary>
    private Microsoft.Win32.RegistryKey key;
    public RegistryReader()
    {
    }
    public string ReadSetting(string registrykey)
    {
        key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("software\\" + registrykey);
        //文字列の読み込み
        return (string)key.GetValue("side", string.Empty);
    }
}
