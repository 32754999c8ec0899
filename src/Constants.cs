/*
 * Static values shared across the program; DefaultName is the prefix Renderer.LoadImage puts
 * before every image file name.
 */
#pragma warning disable 1591


internal sealed class Constants {
    public Constants ()
    {
    }
    public static string DefaultName = "画像";
}
internal sealed class Indexes {
    public Indexes ()
    {
    }
    public static int FirstIndex = 0;
    public static int SecondIndex = 1;
}
