/*
 * Runs start-up once per process. It refuses when another process with the same name is running,
 * resets AppState, opens the registry session, picks the data folder, creates four players and
 * loads the catalogues. Held keys change the flow: Shift alone shows a folder picker and stops,
 * Ctrl with Shift starts logging, and Ctrl alone asks how each slot outputs. LoadSaveSlot records
 * its choice in Session.OutputModes and VoiceNames, which SyncSlots later applies to the players.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Speech.Synthesis;
using System.Diagnostics;

public sealed class StartupGate
{
    public StartupGate()
    {
        ;
    }


    public bool TryStartApplication( int mode )
    {
        // The list includes this process, so a length above 1 means another instance is running.
        Process[] processes = Process.GetProcessesByName( Process.GetCurrentProcess().ProcessName );
        if ( processes.Length > 1 )
        {
            return false;
        }

        AppState.IsTrial = false;
        AppState.ErrorState = 0;

        AppState.ProductId = Constants.DefaultName;

        AppState.Mode = mode;
        AppState.IsOffline = false;

        AppState.AppDirectory = Application.StartupPath;
        AppState.DataRoot = Application.StartupPath + @"\..\Game2ch";


        AppState.Session = new RegistrySettings();
        AppState.Session.AppName = AppState.ProductId;

        AppState.Session.OpenAndReset();
        AppState.Session.LoadMain();


        // Shift without Ctrl only lets the user choose and store a data folder, and returns false
        // even when one was saved.
        if ( ( Control.ModifierKeys & Keys.Shift ) == Keys.Shift &&
             ( Control.ModifierKeys & Keys.Control ) != Keys.Control )
        {
            SelectionDialog dialog = new SelectionDialog();
            dialog.Items = AppState.GetSaveNames();

            dialog.ShowDialog();

            if ( dialog.DialogResult == DialogResult.OK )
            {
                AppState.Session.DataFolder = dialog.SelectedValue;
                AppState.Session.SaveMain();
            }

            return false;
        }


        AppState.License = new ActivationService();
        AppState.Log = new LogUploader();


        // The stored folder is replaced by the first listed save folder when it is empty or when
        // IsNameAvailable reports no marker file in it. When no save folders exist, the stored
        // value stays.
        bool useFirstName = false;
        if ( AppState.Session.DataFolder == string.Empty )
        {
            useFirstName = true;
        }


        if ( AppState.IsNameAvailable( AppState.Session.DataFolder ) == true )
        {
            useFirstName = true;
        }


        if ( useFirstName == true )
        {
            List<string> names = AppState.GetSaveNames();
            if ( names.Count > 0 )
            {
                AppState.Session.DataFolder = names[0];
            }
        }


        // Every path below depends on this one, so the folder choice must be settled first.
        AppState.SelectedDataPath = AppState.DataRoot + @"\" + AppState.Session.DataFolder;
        AppState.SelectedDataFile = AppState.SelectedDataPath + @"\AutoSpeech.xml";


        AppState.PrimaryPlayer = new Player();
        AppState.SecondaryPlayer = new Player();
        AppState.EffectsPlayer = new Player();
        AppState.MusicPlayer = new Player();

        AppState.MusicPlayer.ResetEngine();
        AppState.MusicPlayer.BasePath = AppState.AppDirectory + @"\AA.xml";
        AppState.EffectsPlayer.BasePath = AppState.AppDirectory + @"\Pieces.xml";
        AppState.SecondaryPlayer.BasePath = AppState.SelectedDataPath + @"\OPList.xml";
        AppState.PrimaryPlayer.BasePath = AppState.SelectedDataPath + @"\ItemsData.xml";

        // The notices catalogue reads the same file as PrimaryPlayer's base path.
        AppState.Notices = new EntryCatalog();
        AppState.Notices.LoadEntries( AppState.PrimaryPlayer.BasePath );

        AppState.Strings = new StringCatalog();
        AppState.Strings.LoadStrings( AppState.SelectedDataPath + @"\Message.xml" );

        // Must run before the Ctrl and Shift branch, which builds the log path from UserDataRoot.
        AppState.UserDataRoot = CreateUserDataDirectory( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) );
        AppState.UserDataPath = AppState.UserDataRoot + @"\Data.tmp";
        AppState.SecondaryPlayer.LoadVoices();
        AppState.PrimaryPlayer.LoadVoices();

        // The key checks come after the catalogues load because both branches show catalogue text.
        if ( ( Control.ModifierKeys & Keys.Control ) == Keys.Control )
        {
            if ( ( Control.ModifierKeys & Keys.Shift ) == Keys.Shift )
            {
                AppState.ErrorState = 1;
                AppState.Log.Initialize( AppState.UserDataRoot + AppPaths.LogPath );
                MessageBox.Show( AppState.Strings.GetString( 13, 1 ) );
            }
            else
            {
                LoadSlot( AppState.SlotPrimary );
                LoadSlot( AppState.SlotSecondary );
            }
        }

        return true;
    }


    private string CreateUserDataDirectory( string basePath )
    {
        string rootPath = basePath + @"\M5B6UCWAUS2M26W";
        Directory.CreateDirectory( rootPath );

        string productPath = rootPath + @"\" + AppState.ProductId;
        Directory.CreateDirectory( productPath );


        return productPath;
    }
    private string CreateDataDirectory()
    {
        string path = AppState.UserDataRoot + @"\Data";
        Directory.CreateDirectory( path );

        return path;
    }
    private string CreateSaveDirectory()
    {
        string path = AppState.UserDataRoot + @"\Save";
        Directory.CreateDirectory( path );

        return path;
    }


    public bool LoadSlot( int slot )
    {
        bool loaded = false;

        if ( slot == AppState.SlotPrimary )
        {
            // Section 50 supplies the slot titles and section 51 the three option prompts, each
            // with a built-in fallback.
            loaded = LoadSaveSlot( AppState.GetTextOrDefault( 50, 1, "Ｓｙｓｔｅｍリーグ順番データ" ), AppState.PrimaryPlayer, slot );
        }

        if ( slot == AppState.SlotSecondary )
        {
            loaded = LoadSaveSlot( AppState.GetTextOrDefault( 50, 2, "ＯＰリーグ順番データ" ), AppState.SecondaryPlayer, slot );
        }

        return loaded;
    }


    /// <summary>
    /// Questions are asked in order and the first Yes wins. First, existing files with sound output
    /// (offered only when the player has files); second, a voice picked from a list with speech
    /// output, storing its name; third, clipboard output. If no voices load, false is returned
    /// without the third question. Cancelling the picker falls through to the third question.
    /// Answering No to all returns false and leaves the session unchanged.
    /// </summary>
    public bool LoadSaveSlot( string title, Player player, int slot )
    {
        AppState.ShowMessage( title );
        if ( ( ( player.HasFiles() == true ) &&
               ( AppState.Confirm( AppState.GetTextOrDefault( 51, 1, "ランダム順番で固定" ) ) == true ) ) )
        {
            player.SetMode( AppState.OutputSound );
            AppState.Session.OutputModes[slot] = AppState.OutputSound;

            return true;
        }

        if ( AppState.Confirm( AppState.GetTextOrDefault( 51, 2, "順番を固定して、登録順番を使う" ) ) == true )
        {
            List< SpeechEngine.VoiceEntry > entries = player.LoadVoices();

            if ( entries.Count == 0 )
            {
                return false;
            }

            SelectionDialog dialog = new SelectionDialog();

            for ( int i = 0; i < entries.Count; i++ )
            {
                dialog.Items.Add( entries[i].Name );
            }

            dialog.SetTitle( title );

            dialog.ShowDialog();

            // Both conditions must hold before entries is indexed, since an index of -1 would
            // throw.
            if ( ( dialog.DialogResult == DialogResult.OK ) && ( dialog.SelectedIndex > -1 ) )
            {
                SpeechEngine.VoiceEntry entry = entries[dialog.SelectedIndex];
                player.SelectEntry( entry );
                player.SetMode( AppState.OutputSpeech );
                AppState.Session.OutputModes[slot] = AppState.OutputSpeech;
                AppState.Session.VoiceNames[slot] = dialog.SelectedValue;

                return true;
            }
        }


        if ( AppState.Confirm( AppState.GetTextOrDefault( 51, 3, "ランダムに進める" ) ) == true )
        {
            player.SetMode( AppState.OutputClipboard );
            AppState.Session.OutputModes[slot] = AppState.OutputClipboard;

            return true;
        }

        return false;
    }


    /// <summary>
    /// Re-runs the prompts only when the slot is set to sound output but its player has no files;
    /// other modes keep their stored values.
    /// </summary>
    public void EnsureSlotLoaded( int slot )
    {
        Player player = AppState.PrimaryPlayer;
        if ( slot == AppState.SlotSecondary )
        {
            player = AppState.SecondaryPlayer;
        }

        if ( player == null )
        {
            return;
        }

        bool hasFiles = player.HasFiles();
        if ( ( AppState.Session.OutputModes[slot] == AppState.OutputSound ) &&
             ( hasFiles == false ) )
        {
            LoadSlot( slot );

            return;
        }
    }


    /// <summary>
    /// Slots are checked first, so any re-prompt updates OutputModes and VoiceNames before both
    /// players apply them.
    /// </summary>
    public void SyncSlots()
    {
        EnsureSlotLoaded( AppState.SlotPrimary );
        EnsureSlotLoaded( AppState.SlotSecondary );

        AppState.PrimaryPlayer.ApplyModeWithValue( AppState.Session.OutputModes[AppState.SlotPrimary], AppState.Session.VoiceNames[AppState.SlotPrimary] );
        AppState.SecondaryPlayer.ApplyModeWithValue( AppState.Session.OutputModes[AppState.SlotSecondary], AppState.Session.VoiceNames[AppState.SlotSecondary] );
    }
}
