/*
 * Tests of the save and session flow: starting or resuming from the main form, the save list
 * dialog and its buttons, and the session board. They also cover CsvDataFile reading, DataSource
 * numbering, SaveAll/Load round trips and FindFreePath. Saves live as "game" folders under
 * Launcher.DataDirectory and are built by MakeSaves from one league's CSV data. Layout.Reset is
 * used where a test needs no prior saves, and Layout.Started elsewhere. Launcher's static Slots,
 * Labels and Grid arrays are shared by DataSource, SaveAll and CsvDataFile.Write, so each test
 * that uses them sets them first.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BariBariFutsalDataMake;
using Xunit;

public class SessionTests
{
    static List<string> Items(object view)
    {
        // Reads the non-public items list that a ScrollingTextView displays.
        return Ui.Get<List<string>>(view, "items");
    }

    static string[] SaveList(SelectionDialog2 dialog)
    {
        return Ui.Get<ListBox>(dialog, "lstFormat").Items.Cast<string>().ToArray();
    }

    /// <summary>
    /// The colours the session screen's board shows (every third pixel each way): the image its
    /// renderer copies onto the board, of the board's size.
    /// </summary>
    static HashSet<int> Shown(GameForm game)
    {
        // The image comes from the renderer's Buffer through its membmp field. A feature narrower
        // than three pixels can fall between the samples.
        Bitmap shown = Ui.Get<Bitmap>(Ui.Get<Renderer>(game, "renderer").Buffer, "membmp");
        HashSet<int> colours = new HashSet<int>();
        for (int y = 0; y < shown.Height; y += 3)
        {
            for (int x = 0; x < shown.Width; x += 3)
            {
                // ToArgb is compared instead of Color itself, because Color equality also compares
                // named-colour state.
                colours.Add(shown.GetPixel(x, y).ToArgb());
            }
        }
        return colours;
    }

    /// <summary>
    /// Chooses the team at the given list position, sees its name in the board's header, reads the
    /// players shown, goes back to the list and closes the session with Escape.
    /// </summary>
    static void PlayTeam(GameForm game, int index, List<string> players)
    {
        ScrollingTextView view = Ui.Get<ScrollingTextView>(game, "teamView");
        ScrollingTextPanel panel = Ui.Get<ScrollingTextPanel>(game, "playerPanel");
        // The click handler is invoked through reflection with a null sender and null arguments,
        // so it must read the choice from SelectedIndex.
        view.SelectedIndex = index;
        Ui.Invoke(view, "OnControlMouseClick", null, null);
        HashSet<int> header = Shown(game);
        Assert.Contains(Color.LightYellow.ToArgb(), header);
        Assert.Contains(Color.Green.ToArgb(), header);
        // The panel's lines are copied before the next step leaves it.
        players.AddRange(Ui.Get<List<string>>(panel, "lines"));
        Ui.Invoke(panel, "ScrollingTextPanel_MouseUp", null, null);
        Assert.True(view.Visible);
        // A key-up of Escape on the team list is what closes the session form.
        Ui.Invoke(view, "OnControlKeyUp", null, new KeyEventArgs(Keys.Escape));
    }

    static string SavePath(int number)
    {
        return Launcher.DataDirectory + StringDecoder.tg(1912881984) + number.ToString();
    }

    [Fact]
    public void NewSessionListsLeaguesShowsTeamsAndIsSavedOnClose()
    {
        // Reset leaves no saves, so the new session is expected to save as number 1.
        Layout.Reset();
        string[] leagues = null;
        List<string> teams = null;
        List<string> players = new List<string>();
        Layout.Start(new Ui()
            .On<MainForm>(f => Ui.Click(f, "newButton"))
            .On<SelectionDialog2>(d =>
            {
                leagues = SaveList(d);
                // Choosing list index 1 is why the saved Data.csv later starts with the line "1".
                Ui.Get<ListBox>(d, "lstFormat").SelectedIndex = 1;
                Ui.Click(d, "btnSelect");
            })
            .Voices()
            .On<GameForm>(g =>
            {
                teams = Items(Ui.Get<ScrollingTextView>(g, "teamView"));
                PlayTeam(g, 1, players);
            })
            .On<MainForm>(f => Ui.Click(f, "exitButton")));

        Assert.Equal(new[] { "1912892347", "1912892337", "1912892359" }, leagues);
        Assert.Equal(new[] { "Red Team", "Blue Team", "Green Team" }, teams);
        Assert.Equal(new[] { "Fujii", "Goto", "Hara", "Ito", "Jin" }, players);
        string save = SavePath(1);
        Assert.True(File.Exists(save + "/teamData.xml"));
        Assert.True(File.Exists(save + "/playerData_3.xml"));
        Assert.Equal("1", File.ReadAllLines(save + "/Data.csv")[0]);
        // Row 2 of Data.csv holds the team number, its name and five player values, taken from the
        // league's second team.
        Assert.Equal("2,Blue Team,201,202,203,204,205", File.ReadAllLines(save + "/Data.csv")[2]);
    }

    /// <summary>
    /// Saves made by the program's own SaveAll and CsvDataFile, in "game" folders of the data
    /// directory, where the save list reads them.
    /// </summary>
    static void MakeSaves(params int[] leagues)
    {
        // Every save gets the same team data. Only the league number passed to Write differs
        // between saves.
        MainFormData("1912892347");
        for (int i = 0; i < leagues.Length; i++)
        {
            // Folders are numbered game1, game2, … in parameter order. For example, MakeSaves(2,
            // 0) makes game1 with league 2 and game2 with league 0.
            Launcher.Session.DataFolder = Directory.CreateDirectory(Launcher.DataDirectory + "/game" + (i + 1).ToString()).FullName;
            Launcher.Session.SaveAll();
            // The league argument becomes the first line of Data.csv, which the save list and
            // resume read back.
            new CsvDataFile().Write(Launcher.Session.DataFolder, leagues[i], Launcher.Slots, Launcher.Labels, Launcher.Grid);
        }
    }

    [Fact]
    public void ResumeWithNoSaveStartsNew()
    {
        Layout.Reset();
        Layout.Start(new Ui()
            .On<MainForm>(f => Ui.Click(f, "resumeButton"))
            .On<SelectionDialog2>(d => Assert.Equal(3, SaveList(d).Length))
            .On<SelectionDialog2>(d => Ui.Click(d, "btnClose"))
            .On<MainForm>(f => f.Close()));
    }

    [Fact]
    public void ResumeListsSavesWithLeagueAndOpensTheChosenOne()
    {
        Layout.Started();
        MakeSaves(2, 0);
        string[] saves = null;
        List<string> teams = null;
        Layout.Start(new Ui()
            .On<MainForm>(f => Ui.Click(f, "resumeButton"))
            .On<SelectionDialog2>(d =>
            {
                saves = SaveList(d);
                // The entry ending in the third league's name is game1, which was made with league
                // 2.
                Ui.Get<ListBox>(d, "lstFormat").SelectedIndex = System.Array.FindIndex(saves, n => n.EndsWith("1912892359"));
                Ui.Click(d, "btnSelect");
            })
            .Voices()
            .On<GameForm>(g =>
            {
                teams = Items(Ui.Get<ScrollingTextView>(g, "teamView"));
                g.Close();
            })
            .On<MainForm>(f => f.Close()));

        // Entries read "/n   name", where n is the save number and name is that league's name.
        Assert.Equal(new[] { "/1   1912892359", "/2   1912892347" }, saves.OrderBy(s => s).ToArray());
        Assert.Equal(3, teams.Count);
        Assert.Equal(2, Launcher.Retries);
        // After resuming, game1's Data.csv still starts with league 2.
        Assert.StartsWith("2\r\n", File.ReadAllText(Launcher.DataDirectory + "/game1/Data.csv"));
    }

    [Fact]
    public void SaveListButtonsDeleteCopyAndCancel()
    {
        Layout.Started();
        MakeSaves(0, 1);
        int[] counts = new int[3];
        Layout.Start(new Ui()
            .On<MainForm>(f => Ui.Click(f, "resumeButton"))
            .On<SelectionDialog2>(d =>
            {
                // Delete is expected to remove one of the two saves, leaving a single entry.
                Ui.Click(d, "btnDel");
                counts[0] = SaveList(d).Length;
                Ui.Click(d, "btnRev");
                // The copy is expected to create exactly one sibling folder of the data directory
                // whose name matches this pattern.
                counts[1] = Directory.GetDirectories(Path.GetDirectoryName(Launcher.DataDirectory), "bin19128828841912881984*").Length;
                Ui.Click(d, "btnClose");
            })
            .On<MainForm>(f => f.Close()));

        Assert.Equal(1, counts[0]);
        Assert.Equal(1, counts[1]);
        Assert.Single(Directory.GetDirectories(Launcher.DataDirectory, "game*"));
    }

    [Fact]
    public void DeleteAllAsksThenTheSessionRemovesEverySave()
    {
        Layout.Started();
        MakeSaves(0, 1, 2);
        Ui ui = new Ui()
            .On<MainForm>(f => Ui.Click(f, "resumeButton"))
            .On<SelectionDialog2>(d => Ui.Click(d, "btnALLDel"))
            .Answer("Yes")
            .Voices()
            .On<GameForm>(g =>
            {
                Assert.Empty(Directory.GetDirectories(Launcher.DataDirectory, "game*"));
                g.Close();
            })
            .On<MainForm>(f => f.Close());
        Layout.Start(ui);
        Assert.Equal(AppState.Strings.GetString(3, 10), ui.Messages[0]);
        // After the session closes, it saves again, so one game folder exists.
        Assert.Single(Directory.GetDirectories(Launcher.DataDirectory, "game*"));
    }

    [Fact]
    public void AnEmptySaveListIgnoresItsButtons()
    {
        Layout.Started();
        // A folder not named "game…" is not listed. Every button is then clicked on an empty list,
        // and none may open a message, since none is scripted.
        Directory.CreateDirectory(Launcher.DataDirectory + "/other");
        Layout.Start(new Ui()
            .On<MainForm>(f => Ui.Click(f, "resumeButton"))
            .On<SelectionDialog2>(d =>
            {
                Assert.Empty(SaveList(d));
                Ui.Click(d, "btnSelect");
                Ui.Click(d, "btnRev");
                Ui.Click(d, "btnDel");
                Ui.Click(d, "btnALLDel");
                Ui.Click(d, "btnClose");
            })
            .On<MainForm>(f => f.Close()));
    }

    [Fact]
    public void CsvReadsShortAndMissingRowsAsEmpty()
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "csv-short")).FullName;
        // The first line is the league number. Rows after it are split on commas, and the second
        // row has only one field.
        File.WriteAllText(folder + "/Data.csv", "2\r\n1\r\n2,Two,5,6\r\n");
        CsvDataFile csv = new CsvDataFile();
        Assert.Equal(2, csv.ReadInt(folder));
        // Column 0 comes from each row after the first. The third entry is null because the file
        // has only two rows.
        Assert.Equal(new[] { "1", "2", null }, csv.ReadColumn(folder, 0).Take(3));
        // The row "1" has no second field, so its column 1 value is null.
        Assert.Equal(new[] { null, "Two", null }, csv.ReadColumn(folder, 1).Take(3));
        string[,] grid = csv.ReadGrid(folder);
        // The grid starts at the third field of a row. For example, row "2,Two,5,6" gives "5" and
        // "6", and a null for the absent fifth field.
        Assert.Equal(new[] { "5", "6", null }, new[] { grid[1, 0], grid[1, 1], grid[1, 2] });
        Assert.Equal(0, csv.ReadInt(folder + "/missing"));
        // A missing folder reads as league 0 and a column of 32 empty entries.
        Assert.Equal(32, csv.ReadColumn(folder + "/missing", 0).Length);
    }

    [Fact]
    public void DataSourceNumbersTeamsUpToTheFirstEmptySlot()
    {
        Launcher.Slots = new string[32];
        Launcher.Labels = new string[32];
        Launcher.Grid = new string[32, 5];
        Launcher.Slots[0] = "a";
        Launcher.Slots[1] = "b";
        // Slot 2 is left null, so numbering stops there. Teams 1 and 2 are returned and slot 3 is
        // ignored.
        Launcher.Slots[3] = "d";
        Launcher.Labels[1] = "B";
        Launcher.Grid[1, 4] = "42";
        DataSource source = new DataSource();
        TeamData[] teams = source.ReadTeams();
        Assert.Equal(new[] { 1, 2 }, teams.Select(t => t.no));
        PlayerData[] players = source.ReadPlayers(teams[1]);
        Assert.Equal(5, players.Length);
        // The fifth player of team 2 takes its number from Grid[1, 4], which holds "42". Unset
        // grid cells give number 0.
        Assert.Equal(42, players[4].no);
        Assert.Equal(2, players[4].team);
        Assert.Equal(0, players[0].no);
    }

    [Fact]
    public void SaveAllThenLoadGivesTeamsAndPlayersWithListNames()
    {
        Layout.Started();
        MainFormData("1912892337");
        Launcher.Session.DataFolder = Launcher.CreateTempDirectory();
        Launcher.Session.SaveAll();
        TeamData[] teams = Launcher.Session.LoadTeams();
        Assert.Equal(new[] { "Red Team", "Blue Team", "Green Team" }, teams.Select(t => t.name));
        // Team 3's five players load back with team set to 3 on each.
        PlayerRecord[] players = Launcher.Session.LoadPlayers(3);
        Assert.Equal(new[] { "Kato", "Mori", "Noda", "Ono", "Sato" }, players.Select(p => p.HomePlayer.name));
        Assert.All(players, p => Assert.Equal(3, p.HomePlayer.team));
    }

    static void MainFormData(string league)
    {
        CsvDataFile csv = new CsvDataFile();
        // All three arrays are read from the league's folder under Layout.Bin's Save directory.
        Launcher.Slots = csv.ReadColumn(Layout.Bin + "/Save/" + league, 0);
        Launcher.Labels = csv.ReadColumn(Layout.Bin + "/Save/" + league, 1);
        Launcher.Grid = csv.ReadGrid(Layout.Bin + "/Save/" + league);
    }

    [Fact]
    public void FindFreePathSkipsTakenNumbers()
    {
        string root = Path.Combine(Path.GetTempPath(), "free-path");
        Directory.CreateDirectory(root + StringDecoder.tg(1912881984) + "1");
        Directory.CreateDirectory(root + StringDecoder.tg(1912881984) + "2");
        // With suffixes 1 and 2 already taken, FindFreePath returns the next number, 3.
        Assert.Equal(root + StringDecoder.tg(1912881984) + "3", Launcher.FindFreePath(root));
    }
}
