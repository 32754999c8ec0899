/*
 * A session screen. On load it can first delete every "game*" save folder under
 * Launcher.DataDirectory, then sets the title and music handle and syncs slots. It builds the
 * menu, attaches a Renderer to the input board, wires the two view callbacks and fills the team
 * list from Launcher.Session. OnTeamChosen and OnPlayersDone swap which of the two Fill-docked
 * views is visible. Closing writes Data.csv first and then replaces SavePath with the session
 * folder.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using BariBariFutsalDataMake;

/// <summary>
/// The screen a session runs in. It lists the session's teams; choosing one shows its players
/// until a key or click goes back to the list, and Escape on the list closes the screen. On
/// close the session is written back to its folder and copied to SavePath.
/// </summary>
public sealed class GameForm : Form
{
    IContainer components = null;

    MenuStrip menu;
    InputRecorder board;
    ScrollingTextView teamView;
    ScrollingTextPanel playerPanel;

    Renderer renderer;
    TeamData[] teams;

    public string SavePath = string.Empty;
    public bool DeleteAll = false;


    public GameForm()
    {
        InitializeComponent();
    }


    private void OnFormLoad( object sender, EventArgs e )
    {
        // DeleteAll and SavePath must be set before the form is shown, because Load runs once.
        if ( this.DeleteAll == true )
        {
            foreach ( string save in Launcher.GetSubdirectories( Launcher.DataDirectory, "game*" ) )
            {
                Launcher.DeleteDirectorySafe( save );
            }
        }

        this.Text = AppState.Strings.GetString( 1, 1 );
        AppState.MusicPlayer.ConnectHandle( this.Handle );
        new StartupGate().SyncSlots();

        new MainForm2().BuildMenu( this.menu, 0 );

        this.board.Initialize();
        this.renderer = new Renderer();
        this.renderer.Attach( this.board );

        this.teamView.AddChosenHandler( new GoalHandler( this.OnTeamChosen ) );
        this.playerPanel.AddCompleted( new TickHandler( this.OnPlayersDone ) );

        this.teams = Launcher.Session.LoadTeams();
        this.teamView.ClearItems();
        this.teamView.SetTitles( this.Text, string.Empty );
        for ( int i = 0; i < this.teams.Length; i++ )
        {
            // Each item carries the team's number, which starts at 1, and that number comes back
            // in OnTeamChosen.
            this.teamView.AddItem( this.teams[i].name, this.teams[i].name, this.teams[i].no );
        }

        this.teamView.Show();
    }


    private void OnTeamChosen( int team )
    {
        // A negative value from the team list closes the form, so the closing handler still saves.
        if ( team < 0 )
        {
            this.Close();
            return;
        }

        // Team numbers start at 1, so team 3 is teams[2].
        string name = this.teams[team - 1].name;
        this.renderer.SetHeaderText( name );

        this.teamView.Visible = false;
        this.playerPanel.Visible = true;
        this.playerPanel.ClearLines();
        this.playerPanel.SetHeaderAndFooter( name, string.Empty );
        foreach ( PlayerRecord player in Launcher.Session.LoadPlayers( team ) )
        {
            this.playerPanel.AddLine( player.HomePlayer.name, player.HomePlayer.no );
        }

        this.playerPanel.StartDisplay();
        this.playerPanel.Focus();
    }


    private void OnPlayersDone( int value )
    {
        this.playerPanel.Visible = false;
        this.teamView.Show();
    }


    private void OnFormClosing( object sender, FormClosingEventArgs e )
    {
        // Writing before copying means the copy holds the current Slots, Labels and Grid.
        // Launcher.Retries becomes the file's first line.
        new CsvDataFile().Write( Launcher.Session.DataFolder, Launcher.Retries, Launcher.Slots, Launcher.Labels, Launcher.Grid );
        Launcher.ReplaceDirectory( Launcher.Session.DataFolder, this.SavePath );
    }


    protected override void Dispose( bool disposing )
    {
        if ( disposing && ( this.components != null ) )
        {
            this.components.Dispose();
        }

        base.Dispose( disposing );
    }


    /// <summary>
    /// WinForms docks the last-added control first, so the menu and board take the top before the
    /// two Fill views share the rest.
    /// </summary>
    private void InitializeComponent()
    {
        this.menu = new MenuStrip();
        this.board = new InputRecorder();
        this.teamView = new ScrollingTextView();
        this.playerPanel = new ScrollingTextPanel();
        this.SuspendLayout();

        this.menu.Name = "menu";

        this.board.Dock = DockStyle.Top;
        this.board.Height = 400;
        this.board.Name = "board";

        this.teamView.Dock = DockStyle.Fill;
        this.teamView.Name = "teamView";

        this.playerPanel.Dock = DockStyle.Fill;
        this.playerPanel.Name = "playerPanel";
        this.playerPanel.Visible = false;

        this.BackColor = Color.Black;
        this.ClientSize = new Size( 900, 700 );
        this.Controls.Add( this.teamView );
        this.Controls.Add( this.playerPanel );
        this.Controls.Add( this.board );
        this.Controls.Add( this.menu );
        this.MainMenuStrip = this.menu;
        this.Name = "GameForm";
        this.Load += new EventHandler( this.OnFormLoad );
        this.FormClosing += new FormClosingEventHandler( this.OnFormClosing );
        this.ResumeLayout( false );
        this.PerformLayout();
    }
}
