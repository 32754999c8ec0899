/*
 * Plain holder pairing a rectangle with a label and a thumbnail image.
 */
using System.Drawing;
using System.Windows.Forms;

internal sealed class RenderEntry
{
    public  Rectangle Bounds;
    public  string    Label;
    public  Image     Thumbnail;
}
