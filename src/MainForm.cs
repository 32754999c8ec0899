/*
 * Start-up menu form. On load it sets AppState paths, fills button captions from the string
 * catalogue with fixed fallbacks, then runs an update check that can relaunch and end the process.
 * New and Resume each pick a folder through SelectionDialog2, load its grid data into Launcher,
 * point Launcher.Session at a fresh temp directory and open GameForm modally. The launch helpers
 * start a process with folder, executable and option arguments, and exit this process when the
 * start succeeds.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

public sealed class MainForm : Form
{
    IContainer components = null;

    Button newButton;
    Button resumeButton;
    Button exitButton;
    Button loadButton;
    Button spareButton;

    /// <summary>
    /// Reads the chosen folder's columns, grid and retry count; it is created once and shared by
    /// New and Resume.
    /// </summary>
    CsvDataFile dataFile;
    /// <summary>
    /// When non-empty, appended to every launched command line; it is also handed to UpdateChecker
    /// as its minimum version.
    /// </summary>
    public string ExtraArguments = string.Empty;


    public MainForm()
    {
        InitializeComponent();

        dataFile = new CsvDataFile();
    }


    private void OnNewClick( object sender, EventArgs e )
    {
        // Retries is reset first, so a cancelled dialog leaves it at 0; on OK it takes the chosen
        // index.
        Launcher.Retries = 0;

        SelectionDialog2 dialog = new SelectionDialog2();
        dialog.Mode = 1;

        dialog.ShowDialog();

        if ( dialog.DialogResult != DialogResult.OK )
            return;

        Launcher.Retries = dialog.ChosenIndex;

        // The save folder is under the executable's folder, not under UserDataRoot.
        string path = Application.StartupPath + @"\Save\" + dialog.SelectedValue;

        LoadGridData( path );
        string tempPath = Launcher.CreateTempDirectory();
        Launcher.Session.DataFolder = tempPath;
        Launcher.Session.SaveAll();

        GameForm game = new GameForm();
        game.SavePath = Launcher.FindFreePath( Launcher.DataDirectory );
        game.ShowDialog();
    }


    private void OnFormLoad( object sender, EventArgs e )
    {
        AppState.AppDirectory = Application.StartupPath;
        AppState.DataRoot = Application.StartupPath + @"\..\Game2ch";
        AppState.UserDataRoot = CreateUserDataDirectory( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) );

        this.Text = AppState.GetTextOrDefault( 1, 1, "ばりばり２ｃｈサッカー" );
        newButton.Text = AppState.GetTextOrDefault( 1, 10, "新チームデータ開始\r\n（公認＆ＡＬＥＧＵＥ民のクラシック）" );
        resumeButton.Text = AppState.GetTextOrDefault( 1, 11, "前回の続きから再開" );
        loadButton.Text = AppState.GetTextOrDefault( 1, 12, "疑似データロード" );
        exitButton.Text = AppState.GetTextOrDefault( 1, 13, "アプリケーション終了" );


        // If the user accepts the update and launching succeeds, the process exits inside this
        // call and the line below never runs.
        ConfirmAndRun();
        this.Text = this.Text + " ( モード:" + Launcher.AppKey;
    }


    private void OnResumeClick( object sender, EventArgs e )
    {
        // With no saved folders, Resume falls through to the New flow.
        if ( Launcher.GetSubdirectories( Launcher.DataDirectory, @".\" ).Length == 0 )
        {
            OnNewClick( null, null );
            return;
        }

        SelectionDialog2 dialog = new SelectionDialog2();
        dialog.ShowDialog();

        if ( dialog.DialogResult != DialogResult.OK )
            return;

        string sourcePath;
        string tempPath;

        sourcePath = dialog.SelectedValue;
        tempPath = Launcher.CreateTempDirectory();

        // ReplaceDirectory receives the chosen folder and a fresh temp directory. The grid data
        // and retry count are then read from the temp path, while SavePath is set to the original
        // folder.
        Launcher.ReplaceDirectory( sourcePath, tempPath );

        LoadGridData( tempPath );



        Launcher.Retries = dataFile.ReadInt( tempPath );

        Launcher.Session.DataFolder = tempPath;

        GameForm game = new GameForm();

        game.DeleteAll = dialog.ConfirmedDelete;
        game.SavePath = sourcePath;

        game.ShowDialog();
    }


    private void LoadGridData( string path )
    {
        Launcher.Slots = dataFile.ReadColumn( path, 0 );
        Launcher.Labels = dataFile.ReadColumn( path, 1 );
        // When the second column's first entry is null, Labels reuses the first column. Labels
        // must have at least one element, or indexing throws.
        if ( Launcher.Labels[0] == null )
        {
            Launcher.Labels = Launcher.Slots;
        }

        Launcher.Grid = dataFile.ReadGrid( path );
    }


    /// <summary>
    /// Creates a fixed folder under the given base and a ProductId folder inside it, then returns
    /// the inner path. CreateDirectory does nothing for folders that already exist, and StartupGate
    /// builds the same path.
    /// </summary>
    private string CreateUserDataDirectory( string basePath )
    {
        string rootPath = basePath + @"\M5B6UCWAUS2M26W";
        Directory.CreateDirectory( rootPath );

        string productPath = rootPath + @"\" + AppState.ProductId;
        Directory.CreateDirectory( productPath );


        return productPath;
    }


    private void OnExitClick( object sender, EventArgs e )
    {
        this.Close();
    }


    private void OnSpareClick( object sender, EventArgs e )
    {
        ;
    }

    public bool ConfirmAndRun()
    {
        return ConfirmAndRun( true );
    }
    /// <summary>
    /// Only the manifest entry at index 0 is checked. On Yes, the file is downloaded into
    /// UserDataRoot\Data and launched from there. A successful launch exits the process, so Close
    /// and return true run only when launching fails. Any exception gives false, which the load
    /// handler ignores.
    /// </summary>
    public bool ConfirmAndRun( bool showPrompt )
    {
        try
        {
            UpdateChecker checker = new UpdateChecker();
            checker.MinimumVersion = this.ExtraArguments;

            string dataPath = AppState.UserDataRoot + @"\Data";
            checker.TryLoadManifests( ConfigStrings.LabelPrimary, AppState.AppDirectory );

            if ( checker.NeedsUpdate( 0 ) == true )
            {
                if ( MessageBox.Show( AppState.GetTextOrDefault( 1, 2, "ばりばり２ｃｈＳＰチームを使用しますか？" ), "使用確認", MessageBoxButtons.YesNo ) == DialogResult.Yes )
                {
                    checker.TryDownloadFile( ConfigStrings.LabelSecondary + @"\AutoLoadTeam.dll", dataPath );
                    LaunchFromPath( dataPath );
                    this.Close();
                    return true;
                }
            }
        }
        catch ( Exception )
        {
            return false;
        }

        return false;
    }

    public bool LaunchFromPath( string path )
    {
        // Passes the app folder as the working-folder argument, the main executable path and the
        // primary label as the option.
        return LaunchProcess( path, AppState.AppDirectory, AppState.AppDirectory + @"\" + Constants.DefaultName + ".exe", ConfigStrings.LabelPrimary );
    }

    public bool LaunchInFolder( string path, string folderName )
    {
        string folder;

        folder = AppState.DataRoot + @"\" + folderName;
        Directory.CreateDirectory( folder );

        return LaunchProcess( path, folder, AppState.AppDirectory + @"\" + Constants.DefaultName + ".exe", ConfigStrings.LabelTertiary + folderName );
    }

    /// <summary>
    /// Arguments are the quoted folder, the quoted executable, then the unquoted option and any
    /// ExtraArguments, for example "C:\App" "C:\App\X.exe" OPT. On NT with a major version above 5,
    /// the runas verb asks for elevation. On success Environment.Exit(0) ends the process, so
    /// callers never see true; on failure the error is shown and false is returned.
    /// </summary>
    public bool LaunchProcess( string fileName, string workFolder, string executable, string option )
    {
        string folder = workFolder;

        try
        {
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();

            startInfo.FileName = fileName;
            startInfo.Arguments = "\"" + folder + "\"" + " " + "\"" + executable + "\"" + " " + option;
            if ( this.ExtraArguments != string.Empty )
            {
                startInfo.Arguments = startInfo.Arguments + " " + this.ExtraArguments;
            }


            System.OperatingSystem system = System.Environment.OSVersion;
            if ( ( system.Platform == System.PlatformID.Win32NT ) &&
                 ( system.Version.Major > 5 ) )
            {
                startInfo.Verb = "runas";
            }
            System.Diagnostics.Process.Start( startInfo );
        }
        catch ( Exception error )
        {
            MessageBox.Show( error.Message );
            return false;
        }

        System.Environment.Exit( 0 );
        return true;
    }

    /// <summary>
    /// Wired to loadButton's Click; opens a fixed web page through the shell.
    /// </summary>
    private void OnLinkClick( object sender, EventArgs e )
    {
        System.Diagnostics.Process.Start( new System.Diagnostics.ProcessStartInfo( "http://board.example/game/" ) { UseShellExecute = true } );
    }


    protected override void Dispose( bool disposing )
    {
        if ( disposing && ( this.components != null ) )
        {
            this.components.Dispose();
        }

        base.Dispose( disposing );
    }


    private void InitializeComponent()
    {
        this.newButton = new Button();
        this.resumeButton = new Button();
        this.exitButton = new Button();
        this.loadButton = new Button();
        this.spareButton = new Button();
        this.SuspendLayout();

        this.newButton.BackColor = Color.Black;
        this.newButton.ForeColor = Color.White;
        this.newButton.Location = new Point( 32, 31 );
        this.newButton.Margin = new Padding( 9, 8, 9, 8 );
        this.newButton.Name = "newButton";
        this.newButton.Size = new Size( 254, 64 );
        this.newButton.TabIndex = 0;
        this.newButton.Text = "新チームデータ開始\r\n（公認＆ＡＬＥＧＵＥ民のクラシック）";
        this.newButton.UseVisualStyleBackColor = false;
        this.newButton.Click += new EventHandler( this.OnNewClick );

        this.resumeButton.BackColor = Color.Black;
        this.resumeButton.ForeColor = Color.White;
        this.resumeButton.Location = new Point( 32, 111 );
        this.resumeButton.Margin = new Padding( 9, 8, 9, 8 );
        this.resumeButton.Name = "resumeButton";
        this.resumeButton.Size = new Size( 254, 64 );
        this.resumeButton.TabIndex = 1;
        this.resumeButton.Text = "前回の続きから再開";
        this.resumeButton.UseVisualStyleBackColor = false;
        this.resumeButton.Click += new EventHandler( this.OnResumeClick );

        this.exitButton.BackColor = Color.Black;
        this.exitButton.ForeColor = Color.White;
        this.exitButton.Location = new Point( 32, 271 );
        this.exitButton.Margin = new Padding( 9, 8, 9, 8 );
        this.exitButton.Name = "exitButton";
        this.exitButton.Size = new Size( 254, 64 );
        this.exitButton.TabIndex = 3;
        this.exitButton.Text = "アプリケーション終了";
        this.exitButton.UseVisualStyleBackColor = false;
        this.exitButton.Click += new EventHandler( this.OnExitClick );

        this.loadButton.BackColor = Color.Black;
        this.loadButton.ForeColor = Color.White;
        this.loadButton.Location = new Point( 32, 191 );
        this.loadButton.Margin = new Padding( 9, 8, 9, 8 );
        this.loadButton.Name = "loadButton";
        this.loadButton.Size = new Size( 254, 64 );
        this.loadButton.TabIndex = 2;
        this.loadButton.Text = "疑似データロード";
        this.loadButton.UseVisualStyleBackColor = false;
        this.loadButton.Click += new EventHandler( this.OnLinkClick );

        this.spareButton.BackColor = Color.Black;
        this.spareButton.ForeColor = Color.White;
        this.spareButton.Location = new Point( 73, 321 );
        this.spareButton.Margin = new Padding( 9, 8, 9, 8 );
        this.spareButton.Name = "spareButton";
        this.spareButton.Size = new Size( 254, 64 );
        this.spareButton.TabIndex = 4;
        this.spareButton.Text = "予備";
        this.spareButton.UseVisualStyleBackColor = false;
        this.spareButton.Visible = false;

        this.AutoScaleDimensions = new SizeF( 17F, 33F );
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.Black;
        this.ClientSize = new Size( 315, 375 );
        this.ControlBox = false;
        this.Controls.Add( this.spareButton );
        this.Controls.Add( this.loadButton );
        this.Controls.Add( this.exitButton );
        this.Controls.Add( this.resumeButton );
        this.Controls.Add( this.newButton );
        this.Font = new Font( "MS UI Gothic", 24F, FontStyle.Regular, GraphicsUnit.Point, ( ( byte )( 128 ) ) );
        this.ForeColor = Color.White;
        this.Margin = new Padding( 9, 8, 9, 8 );
        this.Name = "MainForm";
        this.Text = "ばりばり２ｃｈサッカー";
        this.Load += new EventHandler( this.OnFormLoad );
        this.ResumeLayout( false );
    }
}
