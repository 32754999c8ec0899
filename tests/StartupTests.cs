/*
 * Tests of the program's start-up. Each test rebuilds the sample layout with Layout.Reset or
 * Layout.Started, runs Launcher's Main through Layout.Start with a Ui script that answers each
 * window in turn, and then checks AppState, the stored registry settings or the files written.
 * Modifier keys held at start select other start paths: Shift chooses a data folder, Control asks
 * per-slot output questions, and both together lead to logging. Stored and Voice read persisted or
 * private state back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class StartupTests
{
    /// <summary>
    /// Builds a separate RegistrySettings object, opened and loaded under the default name, so the
    /// assertions see what was persisted rather than AppState's live values.
    /// </summary>
    static RegistrySettings Stored()
    {
        RegistrySettings settings = new RegistrySettings();
        settings.AppName = Constants.DefaultName;
        settings.OpenAndReset();
        settings.LoadMain();
        return settings;
    }

    /// <summary>
    /// The position of the player's selected voice in its list, -1 for none.
    /// </summary>
    static int Voice(Player player)
    {
        // Reads both private fields by reflection: first the player's "speech" engine, then that
        // engine's "selectedIndex".
        return Ui.Get<int>(Ui.Get<SpeechEngine>(player, "speech"), "selectedIndex");
    }

    static void StartHolding(Keys keys, Ui ui)
    {
        // Holding writes into the X keyboard state that the program reads at start. The finally
        // block releases the keys even if Start throws, so later tests start with no keys held.
        Layout.Hold(keys);
        try
        {
            Layout.Start(ui);
        }
        finally
        {
            Layout.Hold(Keys.None);
        }
    }

    [Fact]
    public void ASecondStartExitsAtOnce()
    {
        Layout.Reset();
        // Run under the program's name, as the start command does.
        string runtime = Path.Combine(Layout.Bin, "Game");
        // The third argument lets reruns overwrite the copy left by an earlier run.
        File.Copy("/usr/bin/mono-sgen", runtime, true);
        ProcessStartInfo start = new ProcessStartInfo(runtime, "\"" + Layout.Bin + "/Game.exe\"");
        start.UseShellExecute = false;
        start.RedirectStandardError = true;
        using (Process first = Process.Start(start))
        {
            try
            {
                // Reading stderr asynchronously keeps the child from blocking on a full pipe.
                first.BeginErrorReadLine();
                // Gives the first instance time to come up before the second one starts.
                Thread.Sleep(3000);
                using (Process second = Process.Start(start))
                {
                    second.BeginErrorReadLine();
                    // The second start must end within 10 seconds with exit code 0, while the
                    // first keeps running.
                    Assert.True(second.WaitForExit(10000));
                    Assert.Equal(0, second.ExitCode);
                }
                Assert.False(first.HasExited);
            }
            finally
            {
                // Kills the first instance even when an assertion fails, so it never outlives the
                // test.
                first.Kill();
            }
        }
    }

    [Fact]
    public void ShiftStartStoresTheChosenFolderAndTheNextStartUsesIt()
    {
        Layout.Reset();
        // A second data folder beside "sample" gives the selection dialog two entries.
        Launcher.CopyDirectory(Layout.Data, Layout.Data + "/../other", true);
        string[] names = null;
        StartHolding(Keys.Shift, new Ui().On<SelectionDialog>(d =>
        {
            names = d.Items.ToArray();
            // Picks "other" by its index in the dialog's own item order.
            Ui.Get<ListBox>(d, "listBox1").SelectedIndex = d.Items.IndexOf("other");
            Ui.Click(d, "button1");
        }));
        // Sorted, because the test does not fix the order in which the dialog lists the folders.
        Assert.Equal(new[] { "other", "sample" }, names.OrderBy(n => n));
        Assert.Equal("other", Stored().DataFolder);
        // The script has no MainForm step, so the Shift start must end on its own after the choice
        // and leave no window open.
        Assert.Empty(Application.OpenForms.Cast<Form>());

        // A plain start with no keys held must pick up the stored folder.
        Layout.Start(new Ui().On<MainForm>(f => f.Close()));
        Assert.EndsWith("other", AppState.SelectedDataPath);
    }

    [Fact]
    public void CtrlStartAsksEachSlotAndALaterSessionAppliesTheChoice()
    {
        Layout.Reset();
        // Each step must meet its dialog in exactly this order. A missing or different dialog
        // times the run out after 20 seconds. button1 confirms the voice list without changing its
        // selection, and later assertions expect index 0.
        Ui ui = new Ui()
            .On<MessageDialog>(d => Ui.Click(d, "yesButton"))
            .On<MessageDialog>(d => Ui.Click(d, "yesButton"))
            .On<SelectionDialog>(d => Ui.Click(d, "button1"))
            .On<MessageDialog>(d => Ui.Click(d, "yesButton"))
            .On<MessageDialog>(d => Ui.Click(d, "noButton"))
            .On<MessageDialog>(d => Ui.Click(d, "yesButton"))
            .On<MainForm>(f => f.Close());
        StartHolding(Keys.Control, ui);
        Assert.Equal(AppState.OutputSpeech, AppState.PrimaryPlayer.Mode);
        Assert.Equal(0, Voice(AppState.PrimaryPlayer));
        Assert.Equal(AppState.OutputClipboard, AppState.SecondaryPlayer.Mode);
        // Checks that the choice was persisted as well as applied in memory.
        RegistrySettings stored = Stored();
        Assert.Equal(new[] { AppState.OutputSpeech, AppState.OutputClipboard }, stored.OutputModes);
        Assert.Equal("Stand-in Voice", stored.VoiceNames[0]);

        // A later start with no keys held must apply the stored modes to a new game.
        int[] modes = null;
        Layout.Start(new Ui()
            .On<MainForm>(f => Ui.Click(f, "newButton"))
            .On<SelectionDialog2>(d =>
            {
                Ui.Get<ListBox>(d, "lstFormat").SelectedIndex = 0;
                Ui.Click(d, "btnSelect");
            })
            .On<GameForm>(g =>
            {
                // Captured while the game window is open, because this is when the session's
                // players are in use.
                modes = new[] { AppState.PrimaryPlayer.Mode, AppState.SecondaryPlayer.Mode, Voice(AppState.PrimaryPlayer) };
                g.Close();
            })
            .On<MainForm>(f => f.Close()));
        Assert.Equal(new[] { AppState.OutputSpeech, AppState.OutputClipboard, 0 }, modes);
    }

    [Fact]
    public void CancellingTheVoiceListStoresNothing()
    {
        // Started leaves AppState initialised, so LoadSlot can be called directly without going
        // through Main.
        Layout.Started();
        bool loaded = true;
        new Ui()
            .On<MessageDialog>(d => Ui.Click(d, "yesButton"))
            .On<MessageDialog>(d => Ui.Click(d, "yesButton"))
            .On<SelectionDialog>(d => Ui.Click(d, "button2"))
            .On<MessageDialog>(d => Ui.Click(d, "noButton"))
            .Run(() => loaded = new StartupGate().LoadSlot(AppState.SlotPrimary));
        Assert.False(loaded);
        Assert.Equal(0, AppState.Session.OutputModes[AppState.SlotPrimary]);
        Assert.Equal(string.Empty, AppState.Session.VoiceNames[AppState.SlotPrimary]);
    }

    [Fact]
    public void CtrlShiftStartLogsInputAndReportedSteps()
    {
        Layout.Reset();
        // Answer records the start-up message box's text in ui.Messages before clicking OK.
        Ui ui = new Ui().Answer("OK").On<MainForm>(f => f.Close());
        StartHolding(Keys.Control | Keys.Shift, ui);
        Assert.Equal(1, AppState.ErrorState);
        Assert.Equal(AppState.Strings.GetString(13, 1), ui.Messages[0]);

        InputRecorder recorder = new InputRecorder();
        recorder.Initialize();
        recorder.WriteEvent(CommandKind.なし, 4, 5);
        // Writes one input event and one step report, and both records are then looked for in the
        // log.
        new MainForm2().ReportStep(7, 8, new[] { 9 });
        Assert.Equal(AppState.UserDataRoot + AppPaths.LogPath, Ui.Get<string>(AppState.Log, "folder"));
        // The log file's path comes from the field named ファイル, and the file is read as Shift-JIS.
        string log = File.ReadAllText(Ui.Get<string>(AppState.Log, "ファイル"), System.Text.Encoding.GetEncoding("shift_jis"));
        Assert.Contains("ChangeSquare:なし:4:0:0:0:5", log);
        // The step's arguments 7, 8 and 9 are expected in order, each after a fixed number, with
        // no separators.
        Assert.Contains("1912869804" + "7" + "1912892313" + "8" + "1912892313" + "9", log);
    }

    [Fact]
    public void SettingsChangedInARunSurviveARestart()
    {
        Layout.Reset();
        Layout.Start(new Ui().On<MainForm>(f =>
        {
            AppState.Session.EntryName = "kept";
            // A negative volume checks that signed values survive the round trip through storage.
            AppState.Session.Volume = -150;
            f.Close();
        }));
        Layout.Start(new Ui().On<MainForm>(f => f.Close()));
        Assert.Equal("kept", AppState.Session.EntryName);
        Assert.Equal(-150, AppState.Session.Volume);
    }

    [Fact]
    public void LogsAndGivenFilesAreUploadedOverFtp()
    {
        // The uploader's host name is this machine.
        if (File.ReadAllText("/etc/hosts").Contains(" ftp.example") == false)
        {
            // Appends the entry only when it is missing, so repeated runs add no duplicates.
            File.AppendAllText("/etc/hosts", "127.0.0.1 ftp.example\n");
        }
        // The server's root is two levels above this folder, so uploads into logfile/log land
        // here.
        string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ftp-root", "logfile", "log")).FullName;
        // Clears earlier uploads so the assertions see only this run's files.
        foreach (string file in Directory.GetFiles(root))
        {
            File.Delete(file);
        }
        // The login is the one the tests' configuration gives the uploader.
        ProcessStartInfo start = new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p 21 -w -u tester -P tester-password -d \"" + Path.GetFullPath(Path.Combine(root, "..", "..")) + "\"");
        start.UseShellExecute = false;
        start.RedirectStandardError = true;
        using (Process server = Process.Start(start))
        {
            server.BeginErrorReadLine();
            // Polls up to 100 times, 100 ms apart, until port 21 accepts a connection. If it never
            // does, the test goes on anyway.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new System.Net.Sockets.TcpClient("127.0.0.1", 21).Close();
                    break;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            Layout.Reset();
            // The Control and Shift start turns on the log that is uploaded below.
            StartHolding(Keys.Control | Keys.Shift, new Ui().Answer("OK").On<MainForm>(f => f.Close()));
            AppState.Log.WriteEntry("uploaded entry");
            string extra = Path.Combine(Path.GetTempPath(), "extra.txt");
            File.WriteAllText(extra, "extra");
            Ui ui = new Ui().Answer("Yes").Answer("OK");
            // The first message box is answered Yes and the second OK, and both texts are checked
            // afterwards.
            ui.Run(() => new MainForm2().ConfirmAndSend(new[] { extra, string.Empty }));
            server.Kill();
            Assert.Equal(new[] { AppState.Strings.GetString(13, 2), AppState.Strings.GetString(13, 3) }, ui.Messages);
        }
        Assert.Equal("extra", File.ReadAllText(Path.Combine(root, "extra.txt")));
        // The upload keeps the local log's file name.
        string log = Path.Combine(root, Path.GetFileName(Ui.Get<string>(AppState.Log, "ファイル")));
        Assert.Contains("uploaded entry", File.ReadAllText(log, System.Text.Encoding.GetEncoding("shift_jis")));
    }

    [Fact]
    public void SaveNamesFollowTheLayoutAndNamesWithoutTheMarkerAreAvailable()
    {
        Layout.Started();
        Directory.CreateDirectory(AppState.DataRoot + "/plain");
        // A "plain" folder holding only an empty LoadRom.dll.
        File.WriteAllText(AppState.DataRoot + "/plain/LoadRom.dll", string.Empty);
        Assert.Equal(new[] { "sample" }, AppState.GetSaveNames());
        Assert.True(AppState.IsNameAvailable("plain"));
        Assert.False(AppState.IsNameAvailable("sample"));
        // The flag is static, so the finally block restores it for the tests that follow.
        AppState.UseAlternateLayout = false;
        try
        {
            Assert.Equal(new[] { "plain", "sample" }, AppState.GetSaveNames().OrderBy(n => n));
            Assert.False(AppState.IsNameAvailable("plain"));
            Assert.True(AppState.IsNameAvailable("missing"));
        }
        finally
        {
            AppState.UseAlternateLayout = true;
        }
    }

    [Fact]
    public void MissingTextsFallBack()
    {
        Layout.Started();
        Assert.Equal("Entry saved", AppState.GetTextOrDefault(5, 6, "fallback"));
        // There is no text at 99, 1, so the given default comes back.
        Assert.Equal("fallback", AppState.GetTextOrDefault(99, 1, "fallback"));
    }
}
