/*
 * Xunit tests that drive the program's network-facing forms and menu commands against an
 * in-process GameServer. Each test inspects the server's state through query strings passed to
 * server.Call. Form interaction runs through a Ui script, which lists form handlers and canned
 * message-box answers in the order the test expects dialogs to appear, and collects the messages
 * shown. Most tests begin with Layout.Started(). Those that need a lobby go through Lobby, which
 * leaves this program as entry 1 and a second entry as entry 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class NetworkTests
{
    /// <summary>
    /// The started program with an entry of its own on the server (id 1), as EntryForm makes it,
    /// and Bob (id 2) in the lobby.
    /// </summary>
    static void Lobby(GameServer server)
    {
        Layout.Started();
        AppState.Session.EntryName = "Me";
        ServerClient client = new ServerClient();
        client.LoadConfig();
        // SaveRecord must succeed. As the first entry on a fresh server this record receives id 1,
        // which later messages address as "to=1".
        Assert.True(client.SaveRecord());
        // Copying the id into the session is what ties the forms under test to entry 1.
        AppState.Session.RecordId = client.recordId;
        // Created second, this entry gets id 2, and the join call puts it into the lobby list.
        server.Call("entry?name=Bob");
        server.Call("join?id=2");
    }

    /// <summary>
    /// Builds a fresh menu and finds the drop-down item whose text equals string table 1 at index
    /// item. So item is a string index, not a menu position.
    /// </summary>
    static void ClickMenu(int item, Ui ui)
    {
        MenuStrip menu = new MenuStrip();
        new MainForm2().BuildMenu(menu, 0);
        string text = AppState.Strings.GetString(1, item);
        // Only one level of drop-down items is searched. Single throws if no item, or more than
        // one item, carries that text.
        ToolStripItem target = menu.Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()).Single(i => i.Text == text);
        // The click runs inside ui.Run so that any dialog or message box it opens meets the
        // scripted handlers.
        ui.Run(() => target.PerformClick());
    }

    static List<string> LoadedSounds()
    {
        // Reads the non-public loadedFiles field of a new DeviceDriver. The fallback empty list
        // makes a null field fail the later Contains check instead of throwing.
        return Ui.Get<List<string>>(new DeviceDriver(), "loadedFiles") ?? new List<string>();
    }

    [Fact]
    public void EntryNeedsALicenceKey()
    {
        Layout.Started();
        // With no entry set up, menu item 4 is expected to show exactly one message, string (3,6),
        // which the single OK answer dismisses.
        Ui ui = new Ui().Answer("OK");
        ClickMenu(4, ui);
        Assert.Equal(new[] { AppState.Strings.GetString(3, 6) }, ui.Messages);
    }

    [Fact]
    public void EntryFormRestoresTheProfileSendsItAndKeepsTheId()
    {
        using (GameServer server = new GameServer())
        {
            Layout.Started();
            // The stored place is expected to preselect index 1 in comboBox3 when the form opens.
            AppState.Session.EntryPlace = "1912865591";
            AppState.Session.EntryText = "hello";
            int places = 0;
            Ui ui = new Ui()
                .On<EntryForm>(f =>
                {
                    places = Ui.Get<ComboBox>(f, "comboBox3").SelectedIndex;
                    Assert.Equal("hello", Ui.Get<TextBox>(f, "textBox1").Text);
                    Assert.Equal(100, Ui.Get<ComboBox>(f, "comboBox2").Items.Count);
                    Ui.Get<TextBox>(f, "textBox2").Text = "Me";
                    // button2 submits the entry. The single OK answers the success message (5,6).
                    Ui.Click(f, "button2");
                })
                .Answer("OK");
            ui.Run(() => new EntryForm().ShowDialog());
            Assert.Equal(1, places);
            Assert.Equal(new[] { AppState.Strings.GetString(5, 6) }, ui.Messages);
            // The server gives the first entry id 1, and the form stores it in the session.
            Assert.Equal(1, AppState.Session.RecordId);
            Assert.Contains("'name': 'Me'", server.Call("state"));
        }
    }

    [Fact]
    public void ARefusedEntryStaysOpenAndCancelChangesNothing()
    {
        Layout.Started();
        AppState.Session.EntryName = "before";
        Ui ui = new Ui()
            .On<EntryForm>(f =>
            {
                Ui.Get<TextBox>(f, "textBox2").Text = "typed";
                // button3 cancels, so the typed name must not reach the session.
                Ui.Click(f, "button3");
            });
        ui.Run(() => new EntryForm().ShowDialog());
        Assert.Equal("before", AppState.Session.EntryName);

        // No GameServer runs here, so the submit through button2 is refused with message (5,7).
        // The form stays open and the same form then receives the second handler, which cancels
        // with button3.
        EntryForm form = new EntryForm();
        ui = new Ui()
            .On<EntryForm>(f => Ui.Click(f, "button2"))
            .Answer("OK")
            .On<EntryForm>(f => Ui.Click(f, "button3"));
        ui.Run(() => form.ShowDialog());
        Assert.Equal(new[] { AppState.Strings.GetString(5, 7) }, ui.Messages);
        // A refused submit leaves RecordId at its default of 0.
        Assert.Equal(0, AppState.Session.RecordId);
    }

    [Fact]
    public void LobbyListsRowsSendsAChallengeAndClosesWhenItIsAccepted()
    {
        using (GameServer server = new GameServer())
        {
            Lobby(server);
            AppState.MusicPlayer.ConnectHandle(IntPtr.Zero);
            // Holds the list count at three moments: before any change, after a third entry joins,
            // and after it leaves again.
            int[] rows = new int[3];
            SelectionForm form = new SelectionForm();
            Func<SelectionForm, ListBox> list = f => Ui.Get<ListBox>(f, "rowList");
            // Maps an entry id to its list index through ExportRow.Position. An absent id gives
            // -1, which clears the selection.
            Func<SelectionForm, int, int> row = (f, id) => list(f).Items.Cast<ExportRow>().ToList().FindIndex(r => r.Position == id);
            Ui ui = new Ui()
                .On<SelectionForm>(f =>
                {
                    rows[0] = list(f).Items.Count;
                    // Clicking select with nothing chosen is expected to produce message (5,20).
                    Ui.Click(f, "selectButton");
                })
                .Answer("OK")
                .On<SelectionForm>(f =>
                {
                    // Selecting the program's own row is expected to produce message (5,5),
                    // answered by the second OK.
                    list(f).SelectedIndex = row(f, 1);
                    Ui.Click(f, "selectButton");
                })
                .Answer("OK")
                .On<SelectionForm>(f =>
                {
                    list(f).SelectedIndex = row(f, 2);
                    Ui.Click(f, "selectButton");
                    Ui.Get<TextBox>(f, "messageTextBox").Text = "hello";
                    Ui.Click(f, "sendButton");
                    // A third entry joins after the challenge is sent, so the next handler should
                    // count three rows.
                    server.Call("entry?name=Carol");
                    server.Call("join?id=3");
                })
                .On<SelectionForm>(f =>
                {
                    rows[1] = list(f).Items.Count;
                    server.Call("leave?id=3");
                }, 3.5)
                .On<SelectionForm>(f =>
                {
                    rows[2] = list(f).Items.Count;
                    // An accepting reply from entry 2 is expected to close the form with
                    // DialogResult.OK.
                    server.Call("message?from=2&to=1&label=Bob&rank=2");
                }, 3.5);
            ui.Run(() => form.ShowDialog());

            // With 2 → 3 → 2, the third entry appeared and disappeared while the form was open.
            Assert.Equal(new[] { 2, 3, 2 }, rows);
            Assert.Equal(new[] { AppState.Strings.GetString(5, 20), AppState.Strings.GetString(5, 5) }, ui.Messages);
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal(new[] { 1, 0, 0 }, new[] { form.SelectedCode, form.SelectedLevel, form.SelectedSlot });
            Assert.Contains(LoadedSounds(), s => s.EndsWith("3.wav"));
            // Entry 2's message log holds three lines in send order: the challenge, the text
            // "hello", and a final line sent when the accept arrived.
            Assert.Equal("1,Me,1\n1,hello,0\n1,Me,2,1", server.Call("messages?id=2"));
            string lobby = server.Call("lobby");
            Assert.StartsWith("2,", lobby);
            Assert.DoesNotContain("\\", lobby);
        }
    }

    [Fact]
    public void AChallengeIsAskedAndADeclineIsShown()
    {
        using (GameServer server = new GameServer())
        {
            Lobby(server);
            // The challenge is queued before the form opens, so the form asks about it at once.
            // The first scripted answer, "No", declines it.
            server.Call("message?from=2&to=1&label=Bob&rank=1");
            SelectionForm form = new SelectionForm();
            Ui ui = new Ui()
                .Answer("No")
                .On<SelectionForm>(f => server.Call("message?from=2&to=1&label=Bob&rank=3"))
                .Answer("OK")
                .On<SelectionForm>(f => Ui.Click(f, "closeButton"));
            ui.Run(() => form.ShowDialog());
            Assert.Equal(new[] { AppState.Strings.GetString(2, 1), AppState.Strings.GetString(2, 2) }, ui.Messages);
            // Declining sends a single "1,Me,3" line to entry 2.
            Assert.Equal("1,Me,3", server.Call("messages?id=2"));
            Assert.Equal(new[] { "Bob" }, Ui.Get<ListBox>(form, "messageList").Items.Cast<LabeledValue>().Select(m => m.Label));
        }
    }

    [Fact]
    public void AnAcceptAfterADeclinedAskInOneBatchCarriesTheAskersId()
    {
        using (GameServer server = new GameServer())
        {
            Lobby(server);
            // Both messages sit in one batch. The ask is declined and the following accept still
            // closes the form.
            server.Call("message?from=2&to=1&label=Bob&rank=1");
            server.Call("message?from=2&to=1&label=Bob&rank=2");
            SelectionForm form = new SelectionForm();
            new Ui().Answer("No").Run(() => form.ShowDialog());
            // SelectedLevel is 2 here, whereas an accept answering the program's own challenge
            // gave level 0.
            Assert.Equal(new[] { 1, 2, 0 }, new[] { form.SelectedCode, form.SelectedLevel, form.SelectedSlot });
        }
    }

    [Fact]
    public void PlaybackReadsTheOtherSideAndReportsThisOne()
    {
        using (GameServer server = new GameServer())
        {
            Lobby(server);
            server.Call("message?from=2&to=1&label=Bob&rank=2");
            // Two records are queued for entry 2: one with empty second and data fields, and one
            // complete record, 5,6,7,8.
            server.Call("record?id=2&first=9&second=&data=");
            server.Call("record?id=2&first=5&second=6&data=7,8");
            MainForm2 main = new MainForm2();
            new Ui().On<MainForm2>(f => f.Close(), 1).Run(() =>
            {
                main.BeginPlayback(false, 1, 0, 0);
                // A step reported during playback is stored under entry 2's records as "3,4,5",
                // not under this program's id.
                main.ReportStep(3, 4, new[] { 5 });
                main.ShowDialog();
            });
            main.StopPlayback();
            // After StopPlayback a reported step must not reach the server, so entry 2 still holds
            // only "3,4,5".
            main.ReportStep(1, 1, new int[0]);
            Assert.Equal(string.Empty, server.Call("records?id=1"));
            Assert.Equal("3,4,5", server.Call("records?id=2"));

            ServerClient client = new ServerClient();
            client.LoadConfig();
            // The same two records are queued again, this time for a plain client that reads them
            // directly.
            server.Call("record?id=2&first=9&second=&data=");
            server.Call("record?id=2&first=5&second=6&data=7,8");
            int first = 0, second = 0;
            int[] data = null;
            Assert.True(client.LoadRecords());
            Assert.True(client.ReadRecord(ref first, ref second, ref data));
            // Only the complete record comes back, with first 5, second 6 and data 7,8. The record
            // with empty fields is not returned.
            Assert.Equal(new[] { 5, 6, 7, 8 }, new[] { first, second }.Concat(data));
            // A second read finds nothing further and returns false.
            Assert.False(client.ReadRecord(ref first, ref second, ref data));
        }
    }

    [Fact]
    public void SettingsShowTheModeAndTheApplicationName()
    {
        Layout.Started();
        string text = null;
        ClickMenu(17, new Ui().On<MessageForm>(f =>
        {
            text = Ui.Get<Label>(f, "label1").Text;
            Ui.Click(f, "button1");
        }));
        // The label is expected to be the plain concatenation of string (10,2), the mode "1", that
        // numeric text and the default name, with no separators.
        Assert.Equal(AppState.Strings.GetString(10, 2) + "1" + "1912870121" + Constants.DefaultName, text);
    }

    [Fact]
    public void RunEndsQuietlyAndLaunchOffersAnEmptyList()
    {
        Layout.Started();
        // Item 12 runs with an empty script, so it must finish without opening any dialog.
        ClickMenu(12, new Ui());
        int offered = -1;
        ClickMenu(14, new Ui().On<SelectionDialog>(d =>
        {
            offered = Ui.Get<ListBox>(d, "listBox1").Items.Count;
            Ui.Click(d, "button2");
        }));
        // The launch list opened by item 14 is expected to be empty. button2 dismisses it.
        Assert.Equal(0, offered);
    }

    [Fact]
    public void ConfigureStoresTheChosenFolder()
    {
        Layout.Started();
        // button1 in the folder dialog accepts the offered choice. The answered message is string
        // (1,18).
        Ui ui = new Ui().On<SelectionDialog>(d => Ui.Click(d, "button1")).Answer("OK");
        ClickMenu(16, ui);
        Assert.Equal("sample", AppState.Session.ChosenName);
        Assert.Equal(new[] { AppState.Strings.GetString(1, 18) }, ui.Messages);
    }

    [Fact]
    public void EditRecordsChoosesBothSlotsAndAppliesThem()
    {
        Layout.Started();
        // Item 24 is expected to open five yes/no dialogs in this order, then one selection
        // dialog. These answers produce the clipboard/speech pair checked below.
        ClickMenu(24, new Ui()
            .On<MessageDialog>(d => Ui.Click(d, "yesButton"))
            .On<MessageDialog>(d => Ui.Click(d, "noButton"))
            .On<MessageDialog>(d => Ui.Click(d, "yesButton"))
            .On<MessageDialog>(d => Ui.Click(d, "yesButton"))
            .On<MessageDialog>(d => Ui.Click(d, "yesButton"))
            .On<SelectionDialog>(d => Ui.Click(d, "button1")));
        Assert.Equal(new[] { AppState.OutputClipboard, AppState.OutputSpeech }, AppState.Session.OutputModes);
        Assert.Equal(AppState.OutputClipboard, AppState.PrimaryPlayer.Mode);
        Assert.Equal(AppState.OutputSpeech, AppState.SecondaryPlayer.Mode);
    }

    [Fact]
    public void ToggleFlipsTheGrayscaleColours()
    {
        Layout.Started();
        Ui ui = new Ui().Answer("OK");
        ClickMenu(13, ui);
        Assert.True(AppState.Session.Grayscale);
        // A new Renderer picks its primary brush from the current grayscale setting: white when it
        // is on, green when it is off.
        Assert.Equal(System.Drawing.Color.White.ToArgb(), new Renderer().PrimaryBrush.Color.ToArgb());
        Assert.Equal(new[] { AppState.Strings.GetString(7, 1) }, ui.Messages);
        // A second click of item 13 turns the setting back off.
        ClickMenu(13, new Ui().Answer("OK"));
        Assert.Equal(System.Drawing.Color.Green.ToArgb(), new Renderer().PrimaryBrush.Color.ToArgb());
    }

    [Fact]
    public void SubmitEntrySendsTheConfirmedText()
    {
        using (GameServer server = new GameServer())
        {
            Lobby(server);
            bool sent = false;
            new Ui().On<ConfirmDialog>(d =>
            {
                Ui.Get<TextBox>(d, "inputTextBox").Text = "my choice";
                Ui.Click(d, "okButton");
            }).Run(() => sent = new MainForm2().SubmitEntry(1, 2, 3, 4, 5, 6, 7, 8, 9, "a", "b", "c", "d", "e"));
            Assert.True(sent);
            Assert.Contains("'choice': 'my choice'", server.Call("state"));
            // Only the nine integer arguments appear, joined by commas. The five string arguments
            // are not checked here.
            Assert.Contains("'values': '1,2,3,4,5,6,7,8,9'", server.Call("state"));
        }
    }

    [Fact]
    public void EqualChoicesOfBothSidesMatchAndClear()
    {
        MainForm2 main = new MainForm2();
        // Side 0 records 4, and side 1 then records 5. With no match, both calls return false.
        Assert.False(main.RecordChoice(0, 4));
        Assert.False(main.RecordChoice(1, 5));
        // Side 1 now records 4, equal to side 0's 4. The call returns true and both stored values
        // reset to -1.
        Assert.True(main.RecordChoice(1, 4));
        Assert.Equal(new[] { -1, -1 }, main.Board.values);
    }
}
