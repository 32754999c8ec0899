/*
 * Two static Japanese prompt strings about offering and applying updates.
 */
using System.Windows.Forms;
using System.Media;


sealed class ConfigValues
{
    public static string FirstLabel = "に最新バージョンがあります。\r\n最新バージョンに更新しますか？";
    public static string SecondLabel = "最新バージョンに更新しました。\r\n次回起動から反映されます。";
}
