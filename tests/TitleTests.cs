/*
 * Starts the program on a fresh layout, counts the visible buttons on the title window, and checks
 * that its exit button leaves no window open.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class TitleTests
{
    [Fact]
    public void TitleWindowShowsFourButtonsAndExitCloses()
    {
        Layout.Reset();
        int buttons = 0;
        Layout.Start(new Ui().On<MainForm>(f =>
        {
            buttons = f.Controls.OfType<Button>().Count(b => b.Visible);
            Ui.Click(f, "exitButton");
        }));
        Assert.Equal(4, buttons);
        Assert.Empty(Application.OpenForms.Cast<Form>());
    }
}
