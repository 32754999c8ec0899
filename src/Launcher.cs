/*
 * Starts the Windows Forms application and holds shared static state plus directory helpers. Main
 * runs a startup gate, loads two catalogs, prepares a data directory and fixed-size tables, and
 * reads a saved path from settings. It then blocks in Application.Run until the main form closes,
 * and finally saves the session. The static fields are assigned only inside Main, so other code
 * must not read them before Main reaches them. Several helpers wrap System.IO calls in empty catch
 * blocks, so callers get no error from them.
 */
using System;
using System.Windows.Forms;
using System.IO;

static class Launcher
{
    static public string AppKey;
    static public int Retries;

    static public string[] ProcessNames;
    static public string SavedPath;
    static public RecordIndex Loader;
    static public DetailCatalog Settings;

    static public string WorkingDir;
    static public string DataDirectory;
    static public DataStore Session;

    static public string[] Slots;
    static public string[] Labels;
    static public string[,] Grid;

    /// <summary>
    /// アプリケーションのメイン エントリ ポイントです。
    /// </summary>
    [STAThread]
    static void Main()
    {
        AppKey = StringDecoder.tg(1912892305);

        AppState.UseAlternateLayout = true;
        StartupGate gate = new StartupGate();
        // A false result from the gate ends Main before any catalog is loaded or any window is
        // created.
        if (gate.TryStartApplication(1) == false)
        {
            return;
        }

        // Settings reads from the secondary player's base path and Loader from the primary one;
        // both loads finish before Application.Run creates the form.
        Settings = new DetailCatalog();
        Settings.LoadAllEntries(AppState.SecondaryPlayer.BasePath);

        Loader = new RecordIndex();
        Loader.LoadAllLists(AppState.PrimaryPlayer.BasePath);

        Session = new DataStore();

        DataDirectory = AppState.AppDirectory + StringDecoder.tg(1912882884);

        // CreateDirectory does nothing when the directory already exists, so repeated starts reuse
        // it; CreateTempDirectory builds its path under this one.
        System.IO.Directory.CreateDirectory(DataDirectory);

        // Slots and Labels have 32 entries each and Grid has 32 rows of 5 columns, so all three
        // share the row range 0 to 31.
        Slots = new string[32];
        Labels = new string[32];
        Grid = new string[32, 5];

        RegistryReader reader = new RegistryReader();

        // 最終ディレクトリ
        SavedPath = reader.ReadSetting(Constants.DefaultName);
        // When the primary setting is missing or empty, a second key with a suffix is read and the
        // same suffix is appended to AppState.UserDataRoot; if the primary key has a value,
        // UserDataRoot is left as it was.
        if ((SavedPath == null) || (SavedPath == string.Empty))
        {
            SavedPath = reader.ReadSetting(Constants.DefaultName + StringDecoder.tg(1912892327));
            AppState.UserDataRoot += StringDecoder.tg(1912892327);
        }

        ProcessNames = new string[3];
        ProcessNames[0] = StringDecoder.tg(1912892347);
        ProcessNames[1] = StringDecoder.tg(1912892337);
        ProcessNames[2] = StringDecoder.tg(1912892359);

        // Both settings must be applied before the first window exists, because
        // SetCompatibleTextRenderingDefault throws once a window has been created.
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new MainForm());
        // Runs only after the main form has closed, since Application.Run blocks until then.
        AppState.Session.SaveMain();
    }

    /// <summary>
    /// Returns only direct children of path that match pattern; deeper levels are not searched.
    /// </summary>
    static public string[] GetSubdirectories(string path, string pattern)
    {
        return System.IO.Directory.GetDirectories(
            path, pattern, System.IO.SearchOption.TopDirectoryOnly);
    }

    /// <summary>
    /// Tries the numbers 1 through 999 after the separator string and returns the first candidate
    /// that is not an existing directory. For example, if 1 and 2 are taken, it returns the
    /// candidate ending in 3. If all 999 exist, it returns an empty string.
    /// </summary>
    static public string FindFreePath(string basePath)
    {
        for (int number = 1; number < 1000; number++)
        {
            string candidate = basePath + StringDecoder.tg(1912881984) + number.ToString();
            if (System.IO.Directory.Exists(candidate) == false)
            {
                return candidate;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Recursive delete that ignores every failure, including a missing directory, so it can be
    /// called without checking first.
    /// </summary>
    static public void DeleteDirectorySafe(string path)
    {
        try
        {
            System.IO.Directory.Delete(path, true);
        }
        catch
        {
        }
    }

    static public void MoveDirectory(string source, string destination)
    {
        // The destination is removed first because Directory.Move fails when the target already
        // exists; if the move then fails, nothing reports it.
        DeleteDirectorySafe(destination);

        try
        {
            System.IO.Directory.Move(source, destination);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Creates any missing parent directories as well; failures are ignored.
    /// </summary>
    static public void EnsureDirectory(string path)
    {
        try
        {
            System.IO.Directory.CreateDirectory(path);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Clears the destination and then copies with overwrite on, so the result mirrors source; an
    /// error partway leaves a partial copy and is not reported.
    /// </summary>
    static public void ReplaceDirectory(string source, string destination)
    {
        DeleteDirectorySafe(destination);

        try
        {
            CopyDirectory(source, destination, true);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Copies the files first and then recurses into each subdirectory. When overwrite is false,
    /// existing destination files are kept and only missing ones are copied. Exceptions from this
    /// method reach the caller.
    /// </summary>
    static public void CopyDirectory(string source, string destination, bool overwrite)
    {
        // A newly created destination has nothing to protect, so overwrite is forced to true and
        // passed down to every subdirectory under it; the new directory also takes the source
        // directory's attributes.
        if (System.IO.Directory.Exists(destination) == false)
        {
            System.IO.Directory.CreateDirectory(destination);
            System.IO.File.SetAttributes(destination, System.IO.File.GetAttributes(source));
            overwrite = true;
        }

        if (overwrite)
        {
            foreach (string sourceFile in System.IO.Directory.GetFiles(source))
            {
                string destinationFile = System.IO.Path.Combine(destination, System.IO.Path.GetFileName(sourceFile));
                System.IO.File.Copy(sourceFile, destinationFile, true);
            }
        }
        else
        {
            foreach (string sourceFile in System.IO.Directory.GetFiles(source))
            {
                string destinationFile = System.IO.Path.Combine(destination, System.IO.Path.GetFileName(sourceFile));
                if (System.IO.File.Exists(destinationFile) == false)
                {
                    System.IO.File.Copy(sourceFile, destinationFile, false);
                }
            }
        }

        foreach (string sourceDir in System.IO.Directory.GetDirectories(source))
        {
            string destinationDir = System.IO.Path.Combine(destination, System.IO.Path.GetFileName(sourceDir));
            CopyDirectory(sourceDir, destinationDir, overwrite);
        }
    }

    /// <summary>
    /// Any existing temp directory and its contents are deleted before it is recreated, so each
    /// call starts empty; Main must have set DataDirectory first.
    /// </summary>
    static public string CreateTempDirectory()
    {
        string path = DataDirectory + StringDecoder.tg(1912892381);
        DeleteDirectorySafe(path);
        System.IO.Directory.CreateDirectory(path);
        return path;
    }
}
