/*
 * xUnit tests over the licence key dialog and key steps, the cipher and converter helpers,
 * CommandQueue and InputRecorder, Renderer menus, the data table and SQL helpers, DataFileReader,
 * ProgressTracker, UpdateChecker and the dialogs. Tests that show forms call Layout.Started first.
 * They drive dialogs through Ui, queuing handlers with On before Run, and read Ui.Messages for the
 * texts that were shown. Private methods and fields are reached through reflection, so renaming
 * them breaks these tests even though they compile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class LicenceTests
{
    /// <summary>
    /// Queues a handler that types key into the password box and presses the check button, then
    /// answers the message that follows with "OK".
    /// </summary>
    static void TryKey(Ui ui, string key)
    {
        ui.On<KeyDialog>(d =>
        {
            Ui.Get<TextBox>(d, "textBoxPassword").Text = key;
            Ui.Click(d, "buttonCheck");
        }).Answer("OK");
    }

    [Fact]
    public void TheKeyDialogRejectsShortAndWrongKeysAndCancelLeavesItUnregistered()
    {
        // The test expects two messages, strings (3,7) and (3,8) in that order, for the two-letter
        // key and the 26-letter key. Cancel must then leave the program unregistered, with an
        // empty decoded code and no activation.
        Layout.Started();
        string caption = null;
        bool registered = true;
        Ui ui = new Ui().On<KeyDialog>(d => caption = Ui.Get<Label>(d, "labelCaption").Text);
        TryKey(ui, "ab");
        TryKey(ui, "ABCDEFGHIJKLMNOPQRSTUVWXYZ");
        ui.On<KeyDialog>(d => Ui.Click(d, "buttonCancel"));
        ui.Run(() => registered = AppState.IsRegistered());

        Assert.False(registered);
        Assert.Equal(AppState.Strings.GetString(3, 1), caption);
        Assert.Equal(new[] { AppState.Strings.GetString(3, 7), AppState.Strings.GetString(3, 8) }, ui.Messages);
        Assert.Equal(string.Empty, AppState.License.DecodedCode);
        Assert.False(AppState.IsActivated());
    }

    static string Step(string name, string text)
    {
        // Calls a private instance method by name on a fresh ActivationService, passing one
        // string.
        return (string)typeof(ActivationService).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new ActivationService(), new object[] { text });
    }

    [Fact]
    public void TheKeyStepsUndoThemselvesAndNoBuiltKeyPassesTheCheck()
    {
        // SwapPairs swaps neighbours and leaves an odd last letter in place, so "ABCDE" becomes
        // "BADCE". Doing it twice restores the input, as checked here with 11 letters.
        Assert.Equal("BADCE", Step("SwapPairs", "ABCDE"));
        Assert.Equal("ABCDEFGHIJK", Step("SwapPairs", Step("SwapPairs", "ABCDEFGHIJK")));
        // On ten letters, ReverseSwap trades positions 0 and 9, and 2 and 7. "ABCDEFGHIJ" becomes
        // "JBHDEFGCIA", and doing it twice restores the input.
        Assert.Equal("JBHDEFGCIA", Step("ReverseSwap", "ABCDEFGHIJ"));
        Assert.Equal("ABCDEFGHIJ", Step("ReverseSwap", Step("ReverseSwap", "ABCDEFGHIJ")));
        // A 13-character key made of repeated ABCDEF fails the checksum and gives the empty
        // string; DecodeCode gives the same. A fresh service reports no valid prefix.
        Assert.Equal(string.Empty, Step("VerifyChecksum", "ABCDEFABCDEFA"));
        ActivationService service = new ActivationService();
        Assert.Equal(string.Empty, service.DecodeCode("ABCDEFABCDEFA"));
        Assert.False(service.HasValidPrefix());
    }
}

public class CipherAndConverterTests
{
    [Fact]
    public void AesRoundTripsAndAWrongPasswordGivesNothing()
    {
        // A wrong password is expected to give the empty string, not an exception. Empty input
        // encrypts to empty. Unescape and UnescapeDefault both undo Escape, and EscapeAlt must
        // produce different text from Escape.
        string sealed_ = Cipher.EncryptAes("text38", "secret");
        Assert.Equal("text38", Cipher.DecryptAes(sealed_, "secret"));
        Assert.Equal(string.Empty, Cipher.DecryptAes(sealed_, "other"));
        Assert.Equal(string.Empty, Cipher.EncryptAes(string.Empty, "secret"));
        Assert.Equal("text38", Cipher.UnescapeDefault(Cipher.Escape("text38")));
        Assert.Equal("text38", Cipher.Unescape(Cipher.Escape("text38")));
        Assert.Equal("text38", Cipher.UnescapeAlt(Cipher.EscapeAlt("text38")));
        Assert.NotEqual(Cipher.Escape("text38"), Cipher.EscapeAlt("text38"));
    }

    static void CipherFile(string method, string source, string destination)
    {
        // Invokes the private static file method with source, destination and a password eight
        // characters long.
        typeof(Cipher).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { source, destination, "8letters" });
    }

    [Fact]
    public void FilesDecryptBackAndAreLeftClosed()
    {
        string plain = Path.Combine(Path.GetTempPath(), "cipher-plain.txt");
        File.WriteAllText(plain, "text38");
        CipherFile("EncryptFile", plain, plain + ".des");
        CipherFile("DecryptFile", plain + ".des", plain + ".back");
        Assert.Equal("text38", File.ReadAllText(plain + ".back"));
        // Opening with FileShare.None fails while any handle is still open, so this line checks
        // that the cipher methods closed their streams.
        new FileStream(plain + ".des", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
    }

    [Fact]
    public void DigitKeysAreBothMovesAndDigits()
    {
        // A digit key counts both as a move and as its digit, so D8 is up and also 8. NumPad5 and
        // Space both confirm, and a non-digit such as A gives -1.
        Assert.True(Converter.IsUpKey(Keys.D8));
        Assert.Equal(8, Converter.GetDigitValue(Keys.D8));
        Assert.True(Converter.IsConfirmKey(Keys.NumPad5) && Converter.IsConfirmKey(Keys.Space));
        Assert.False(Converter.IsDownKey(Keys.Up));
        Assert.Equal(-1, Converter.GetDigitValue(Keys.A));
        Assert.True(Converter.MatchesDigitKey(3, Keys.NumPad3));
    }

    [Fact]
    public void ParsingBadTextGivesZeroOrTheFixedDate()
    {
        // Bad text, null and a number too big for int ("99999999999") all give 0. Unparsable dates
        // give the fixed fallback date. ParseIntIfDigits rejects "12a" outright, and the empty
        // string is not a digit string.
        Assert.Equal(0, Converter.ParseIntSafe("x1"));
        Assert.Equal(0, Converter.ParseIntSafe(null));
        Assert.Equal(0, Converter.ParseIntSafe("99999999999"));
        Assert.Equal(12L, Converter.ParseLongSafe("12"));
        Assert.Equal(new DateTime(1990, 1, 1), Converter.ParseDateSafe("never"));
        Assert.Equal(0, Converter.ParseIntIfDigits("12a"));
        Assert.True(Converter.IsDigitString("0123"));
        Assert.False(Converter.IsDigitString(string.Empty));
    }

    [Fact]
    public void RoundingModes()
    {
        // The second argument picks the rounding mode: for 2.5, modes 1 and 2 give 3 and mode 3
        // gives 2. Unknown mode 9 gives -1 for a float but -2 for -2.7 as a double. Ceil and Floor
        // work at the given number of decimals: 2.34 becomes 2.4 and 2.3.
        Assert.Equal(new[] { 3, 3, 2 }, new[] { Converter.RoundSingle(2.5f, 1), Converter.RoundSingle(2.5f, 2), Converter.RoundSingle(2.5f, 3) });
        Assert.Equal(new[] { 2.4, 2.3 }, new[] { Converter.CeilToDecimals(2.34, 1), Converter.FloorToDecimals(2.34, 1) });
        Assert.Equal(-1, Converter.RoundSingle(2.5f, 9));
        Assert.Equal(-3L, Converter.RoundDouble(-2.5, 2));
        Assert.Equal(-2L, Converter.RoundDouble(-2.7, 9));
    }

    [Fact]
    public void FileNamesAreSanitizedByMode()
    {
        // Mode 1 replaces |, \ and : with their full-width forms.
        Assert.Equal("a｜b￥c：d", Converter.SanitizeFileName("a|b\\c:d", 1));
    }

    [Fact]
    public void FilesAreListedByEachPatternAndIntsSurviveBytes()
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "patterns")).FullName;
        File.WriteAllText(folder + "/a.txt", string.Empty);
        File.WriteAllText(folder + "/b.csv", string.Empty);
        File.WriteAllText(folder + "/c.log", string.Empty);
        // Patterns are split on '|' and files come back in pattern order; c.log matches none. The
        // int-to-byte round trip must keep negatives and int.MaxValue.
        Assert.Equal(new[] { "a.txt", "b.csv" }, Converter.GetFilesByPatterns(folder, "*.txt|*.csv").Select(Path.GetFileName));
        int[] values = { 1, -2, int.MaxValue };
        Assert.Equal(values, Converter.BytesToInts(Converter.IntsToBytes(values)));
    }
}

public class QueueAndRecorderTests
{
    static string Next(CommandQueue queue)
    {
        CommandKind kind = CommandKind.なし;
        int a = 0, b = 0, c = 0, d = 0;
        bool now = false;
        // Formats the next due command as "a,b,c,d,now", or returns "none" when nothing is due.
        return queue.TryDequeue(ref kind, ref a, ref b, ref c, ref d, ref now) ? a + "," + b + "," + c + "," + d + "," + now : "none";
    }

    [Fact]
    public void CommandsComeDueInListOrderAndResetMakesThemImmediate()
    {
        CommandQueue queue = new CommandQueue();
        // Commands 2 and 3, due 5 ms ago, come out in list order with now false. Command 1, due in
        // 60000 ms, is held until ResetTimes makes it due, and it then comes out with now true.
        queue.Enqueue(CommandKind.なし, 1, 10, 20, 30, 60000);
        queue.Enqueue(CommandKind.なし, 2, 0, 0, 0, -5);
        queue.Enqueue(CommandKind.なし, 3, 0, 0, 0, -5);
        Assert.Equal("2,0,0,0,False", Next(queue));
        Assert.Equal("3,0,0,0,False", Next(queue));
        Assert.Equal("none", Next(queue));
        queue.ResetTimes();
        Assert.Equal("1,10,20,30,True", Next(queue));
    }

    [Fact]
    public void RebaseKeepsTheGapsAndRemoveMatchingTakesWildcards()
    {
        CommandQueue queue = new CommandQueue();
        queue.Enqueue(CommandKind.なし, 1, 1, 0, 0, 100000);
        queue.Enqueue(CommandKind.なし, 2, 1, 0, 0, 100300);
        queue.Enqueue(CommandKind.なし, 3, 2, 0, 0, 100600);
        // Rebasing maps the first time to 400 ms ago and keeps the 300 ms gaps. Command 1 falls at
        // -400 and command 2 at -100, so both are due; command 3 lands 200 ms ahead, so it is not.
        queue.RebaseTimes(Environment.TickCount - 400);
        Assert.Equal("1,1,0,0,False", Next(queue));
        Assert.Equal("2,1,0,0,False", Next(queue));
        Assert.Equal("none", Next(queue));
        queue.Enqueue(CommandKind.なし, 4, 1, 0, 0, 0);
        // -1 is a wildcard, so this removes only command 3 (b = 2) and leaves command 4. The
        // all-wildcard call then empties the queue.
        queue.RemoveMatching(CommandKind.なし, -1, 2, -1, -1);
        Assert.Equal(1, queue.GetCount());
        queue.RemoveMatching(CommandKind.なし, -1, -1, -1, -1);
        Assert.Equal(0, queue.GetCount());
    }

    [Fact]
    public void ARecordingSavesAndLoadsBack()
    {
        Layout.Started();
        InputRecorder recorder = new InputRecorder();
        recorder.Initialize();
        // Each scratch entry saves as "kind,a,b,c,d" plus "\n", and kind なし is 0. Loading the text
        // back puts the position at 2 and saves identically. A line with only two fields makes the
        // load fail.
        recorder.AppendScratch(CommandKind.なし, 1, 2, 3, 0);
        recorder.AppendScratch(CommandKind.なし, 4, 5, 6, 0);
        string saved = recorder.SaveRecording();
        Assert.Equal("0,1,2,3,0\n0,4,5,6,0\n", saved);
        Assert.True(recorder.LoadRecording(saved));
        Assert.Equal(2, recorder.GetScratchPosition());
        Assert.Equal(saved, recorder.SaveRecording());
        Assert.False(recorder.LoadRecording("1,2\n0,1,2,3,4"));
    }

    [Fact]
    public void PausedRecordingStoresNoLoopAndSuspendStopsPlayback()
    {
        Layout.Started();
        InputRecorder recorder = new InputRecorder();
        // IsPaused is set before Initialize. The test expects a recorded command to be held while
        // suspended and to come out unchanged afterwards. With a 100000 ms debounce, the first
        // ShouldThrottle passes and the next is throttled until DisableDebounce.
        recorder.IsPaused = true;
        recorder.Initialize();
        recorder.Record(CommandKind.なし, 1, 2, 3, 4, 1);
        CommandKind kind = CommandKind.なし;
        int a = 0, b = 0, c = 0, d = 0;
        bool now = false;
        recorder.SetSuspended(true);
        Assert.False(recorder.TryGetNext(ref kind, ref a, ref b, ref c, ref d, ref now));
        recorder.SetSuspended(false);
        Assert.True(recorder.TryGetNext(ref kind, ref a, ref b, ref c, ref d, ref now));
        Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { a, b, c, d });
        recorder.Debounce = 100000;
        Assert.False(recorder.ShouldThrottle());
        Assert.True(recorder.ShouldThrottle());
        recorder.DisableDebounce();
        Assert.False(recorder.ShouldThrottle());
    }
}

public class RendererTests
{
    static Renderer Menu(params string[] rows)
    {
        Renderer renderer = new Renderer();
        for (int i = 0; i < rows.Length; i++)
        {
            // Labels are padded with spaces, and each option gets score i * 10. The three rows
            // share bounds 200 wide starting at y 100.
            renderer.AddOption(" " + rows[i] + " ", "text " + rows[i], i * 10);
        }
        renderer.HitBounds = new Rectangle(0, 100, 200, 210);
        return renderer;
    }

    [Fact]
    public void OptionRowsAreJoinedAndSelectionStaysInBounds()
    {
        Layout.Started();
        Renderer renderer = new Renderer();
        // Matching cells of the two rows are joined with a full-width space. The third cell is the
        // score, taken from the first row: 7.
        renderer.AddOptionRow(new[] { "a", "x", "7" }, new[] { "b", "y", "9" });
        Assert.Equal("a　b", renderer.GetSelectedText());
        Assert.Equal("x　y", renderer.GetSelectedValue());
        Assert.Equal(7, renderer.GetSelectedScore());
        renderer = Menu("one", "two", "three");
        // MoveSelection(0) keeps index 0. Three steps of 1 stop at the last row, index 2, whose
        // padded label comes back trimmed as "three" with score 20.
        renderer.MoveSelection(0);
        Assert.Equal(0, renderer.GetSelectedIndex());
        renderer.MoveSelection(1);
        renderer.MoveSelection(1);
        renderer.MoveSelection(1);
        Assert.Equal("three", renderer.GetSelectedText());
        Assert.Equal(20, renderer.GetSelectedScore());
    }

    [Fact]
    public void ClicksAndTouchesPickTheRowUnderThem()
    {
        Layout.Started();
        Renderer renderer = Menu("one", "two", "three");
        // The expected picks are: the click at (50,175) gives row two, and the touch at y 250
        // gives row three. A click at x 300, outside the 200-wide bounds, changes nothing, and the
        // touch at y 170 gives row one.
        renderer.ClickOption(50, 175);
        Assert.Equal("two", renderer.GetSelectedText());
        renderer.TouchOption(50, 250);
        Assert.Equal("three", renderer.GetSelectedText());
        renderer.ClickOption(300, 110);
        Assert.Equal("three", renderer.GetSelectedText());
        renderer.TouchOption(50, 170);
        Assert.Equal("one", renderer.GetSelectedText());
    }

    [Fact]
    public void AnEmptyMenuSelectsNothing()
    {
        Layout.Started();
        Renderer renderer = new Renderer();
        // With no options, moving does nothing, and every getter returns -1 or the empty string.
        renderer.MoveSelection(1);
        Assert.Equal(-1, renderer.GetSelectedIndex());
        Assert.Equal(string.Empty, renderer.GetSelectedText());
        Assert.Equal(string.Empty, renderer.GetSelectedValue());
        Assert.Equal(-1, renderer.GetSelectedScore());
    }

    [Fact]
    public void ImagesGiveTheirIndexAndAVisibleOneMovesByIt()
    {
        Layout.Started();
        // Images are saved under the Constants.DefaultName prefix so Renderer can load them by
        // bare name. Adding "blank.png" again returns its existing index 0. Bounds are checked on
        // the private drawImages list, and a grayscale load must keep the width of 4.
        new Bitmap(4, 4).Save(Constants.DefaultName + "blank.png");
        new Bitmap(4, 4).Save(Constants.DefaultName + "other.png");
        Renderer renderer = new Renderer();
        Assert.Equal(0, renderer.AddEntryAtLabel("blank.png"));
        Assert.Equal(1, renderer.AddEntryAtItem("other.png"));
        Assert.Equal(0, renderer.AddEntryAtItem("blank.png"));
        renderer.ShowEntry(1);
        renderer.UpdateEntryBounds(1, new Rectangle(1, 2, 3, 4));
        Assert.Equal(new Rectangle(1, 2, 3, 4), Ui.Get<List<RenderEntry>>(renderer, "drawImages")[1].Bounds);
        AppState.Session.Grayscale = true;
        Assert.Equal(4, new Renderer().LoadImage("blank.png").Width);
    }
}

public class DataTests
{
    /// <summary>
    /// The count column holds "5", an empty cell and "x". The test expects 5, 0 and -1 from these,
    /// and -1 for row -1. Bad rows and unknown columns give the empty string, and a row past the
    /// end gives null.
    /// </summary>
    static DataStore2 Table()
    {
        DataTable table = new DataTable("t");
        table.Columns.Add("name", typeof(string));
        table.Columns.Add("count", typeof(string));
        table.Rows.Add("a", "5");
        table.Rows.Add("b", string.Empty);
        table.Rows.Add("c", "x");
        DataStore2 store = new DataStore2();
        store.mode = DataStore2.QueryMode.SELECT;
        store.table = table;
        return store;
    }

    [Fact]
    public void TableGettersTreatEmptyAndBadCells()
    {
        DataStore2 store = Table();
        Assert.Equal(3, store.GetRowCount());
        Assert.Equal(5, store.GetInt(0, "count"));
        Assert.Equal(0, store.GetInt(1, "count"));
        Assert.Equal(-1, store.GetInt(2, "count"));
        Assert.Equal(-1, store.GetInt(-1, "count"));
        Assert.Equal("b", store.GetText(1, "name"));
        Assert.Equal(string.Empty, store.GetText(-1, "name"));
        Assert.Equal(string.Empty, store.GetText(0, "missing"));
        Assert.Null(store.GetRow(3));
    }

    [Fact]
    public void ViewsFilterAndSort()
    {
        DataStore2 store = Table();
        // The filter drops "b" and the descending sort puts "c" first, so the view holds two rows.
        // After SetValue, a view filtered on 'z' must find the changed row.
        store.CreateView("name <> 'b'", "name DESC");
        Assert.Equal(2, store.view.Count);
        Assert.Equal("c", store.GetViewText(0, "name"));
        Assert.Equal("c", store.GetViewRow(0)["name"]);
        store.SetValue(0, "name", "z");
        Assert.Equal("z", store.GetFilteredView("name = 'z'")[0]["name"]);
    }

    [Fact]
    public void SqlHelpersQuoteByModeAndJoinWords()
    {
        DatabaseHelper helper = new DatabaseHelper();
        // In the default mode, # quotes become single quotes; ACCESS mode keeps #. An empty word
        // list gives no condition at all.
        Assert.Equal("a = 'x'", helper.EscapeQuotes("a = #x#"));
        helper.Mode = DatabaseHelper.ConnectionMode.ACCESS;
        Assert.Equal("a = #x#", helper.EscapeQuotes("a = #x#"));
        Assert.Equal(string.Empty, helper.BuildOrCondition("col", string.Empty));
        string condition = helper.BuildOrCondition("col", "red");
        Assert.Contains("col", condition);
        Assert.Contains("red", condition);
    }

    [Fact]
    public void RowsOfADataFileArePickedByTheirNumbers()
    {
        string file = Path.Combine(Path.GetTempPath(), "rows.txt");
        // Each row's first three numbers select it and the fourth is returned. 5,1,2 gives 7,
        // 6,1,2 gives 8 or 9 at random, and no match gives 1. The "//" line must not stop the
        // load. A missing file returns false and leaves the list empty.
        File.WriteAllText(file, "5,1,2,7,five\r\n// note\r\n6,1,2,8,six\r\n6,1,2,9,six too\r\n");
        DataFileReader reader = new DataFileReader();
        List<PlayerStats> rows = new List<PlayerStats>();
        Assert.True(reader.TryLoad(file, ref rows));
        Assert.Equal(7, reader.PickRandomMatch(rows, 5, 1, 2));
        Assert.Contains(reader.PickRandomMatch(rows, 6, 1, 2), new[] { 8, 9 });
        Assert.Equal(1, reader.PickRandomMatch(rows, 4, 1, 2));
        Assert.False(reader.TryLoad(file + ".missing", ref rows));
        Assert.Empty(rows);
    }

    [Fact]
    public void TrackerMatchesWhenAllSlotsAgree()
    {
        ProgressTracker tracker = new ProgressTracker();
        // Three slots. Assigning 2 to slots 0 and 1 leaves a pending value. When slot 2 also gets
        // 2, TryAssign returns true and the pending state clears, while Values[1] keeps the 9 set
        // by TryAssignWithValue.
        tracker.Initialize(3);
        Assert.False(tracker.HasAnyValue());
        Assert.False(tracker.TryAssign(0, 2));
        Assert.False(tracker.TryAssignWithValue(1, 2, 9));
        Assert.True(tracker.HasAnyValue());
        Assert.True(tracker.TryAssign(2, 2));
        Assert.False(tracker.HasAnyValue());
        Assert.Equal(9, tracker.Values[1]);
    }
}

public class UpdateAndDialogTests
{
    [Fact]
    public void UpdatesFollowTheVersionRules()
    {
        UpdateChecker checker = new UpdateChecker();
        // With no minimum, version 0 needs no update and 1 does. Setting the private serverHeader
        // to "10" makes 0 need one, and a minimum of "11" stops 1 from needing one. With nothing
        // loaded, selecting a version, loading names and loading manifests all fail.
        checker.MinimumVersion = string.Empty;
        Assert.False(checker.NeedsUpdate(0));
        Assert.True(checker.NeedsUpdate(1));
        typeof(UpdateChecker).GetField("serverHeader", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(checker, "10");
        Assert.True(checker.NeedsUpdate(0));
        checker.MinimumVersion = "11";
        Assert.False(checker.NeedsUpdate(1));
        Assert.False(checker.SelectVersion("any"));
        Assert.False(checker.LoadNames(string.Empty));
        Assert.Empty(checker.AvailableNames);
        Assert.False(checker.TryLoadManifests("1912895538", Path.GetTempPath()));
    }

    [Fact]
    public void FilesDownloadFromALocalAddressAndReadOnlyOnesAreDeleted()
    {
        string source = Path.Combine(Path.GetTempPath(), "update-source.txt");
        string target = Path.Combine(Path.GetTempPath(), "update-target.txt");
        File.WriteAllText(source, "payload");
        UpdateChecker checker = new UpdateChecker();
        // file: URIs stand in for server addresses; a missing source returns false. The target is
        // marked read-only to check that DeleteFileIfExists still removes it.
        Assert.False(checker.TryDownloadFile(new Uri(source + ".missing").AbsoluteUri, target));
        Assert.True(checker.TryDownloadFile(new Uri(source).AbsoluteUri, target));
        Assert.Equal("payload", File.ReadAllText(target));
        File.SetAttributes(target, FileAttributes.ReadOnly);
        checker.DeleteFileIfExists(target);
        Assert.False(File.Exists(target));
    }

    [Fact]
    public void UpdatesFetchEachListedFileFromTheServerAndUnpackIt()
    {
        string server = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "update-server")).FullName + "/";
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "update-folder")).FullName + "/";
        // Deletes a.txt left over from an earlier run, so the assertion below sees fresh output.
        File.Delete(folder + "a.txt");
        // The packed copy's name is a.txt followed by the key's digits, as StringDecoder.tg
        // returns them. It holds the gzip of the two bytes of "ok".
        using (GZipStream packed = new GZipStream(File.Create(server + "a.txt" + StringDecoder.tg(1912897201)), CompressionMode.Compress))
        {
            packed.Write(new byte[] { 0x6f, 0x6b }, 0, 2);
        }
        UpdateChecker checker = new UpdateChecker();
        checker.MinimumVersion = string.Empty;
        // Listing "a.txt,2" in the private serverEntries and pointing baseUrl at the folder makes
        // ApplyUpdates fetch that one file. It unpacks the file to a.txt and removes the packed
        // copy.
        Ui.Get<List<string>>(checker, "serverEntries").Add("a.txt,2");
        typeof(UpdateChecker).GetField("baseUrl", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(checker, new Uri(server).AbsoluteUri);
        Assert.True(checker.ApplyUpdates(string.Empty, folder));
        Assert.Equal("ok", File.ReadAllText(folder + "a.txt"));
        Assert.False(File.Exists(folder + "a.txt" + StringDecoder.tg(1912897201)));
    }

    [Fact]
    public void TheViewerShowsItsBodyAndTheMessageDialogAnswersYesAndNo()
    {
        Layout.Started();
        string shown = null;
        // The viewer must put BodyText into textBoxDetail before it is closed.
        new Ui().On<TextViewerForm>(f =>
        {
            shown = Ui.Get<TextBox>(f, "textBoxDetail").Text;
            Ui.Click(f, "buttonClose");
        }).Run(() => new TextViewerForm { BodyText = "body" }.ShowDialog());
        Assert.Equal("body", shown);

        bool[] answers = new bool[2];
        // Handlers are used in registration order: yes, no, and then yes to close the plain
        // message. Confirm returns true for yes and false for no.
        new Ui()
            .On<MessageDialog>(d => Ui.Click(d, "yesButton"))
            .On<MessageDialog>(d => Ui.Click(d, "noButton"))
            .On<MessageDialog>(d => Ui.Click(d, "yesButton"))
            .Run(() =>
            {
                answers[0] = new MessageDialog().Confirm("first");
                answers[1] = new MessageDialog().Confirm("second");
                new MessageDialog().ShowMessage("shown");
            });
        Assert.Equal(new[] { true, false }, answers);
    }
}
