/*
 * Shared static application state: paths, the four players, catalogues, the registry session and
 * the licence service. Its helpers list save folders under DataRoot, check licence status, show
 * message dialogs and fetch catalogue text with a fallback. GetSaveNames and IsNameAvailable read
 * DataRoot and UseAlternateLayout, so set those first. IsRegistered, IsActivated and
 * GetTextOrDefault need License or Strings assigned before they are called.
 */
using System;
using System.Collections.Generic;
using System.Speech.Synthesis;
using System.IO;

static class AppState
{
    public static  bool IsTrial;
    public static  int  ErrorState;
    public static  bool IsOffline;
    public static  RegistrySettings Session;
    public static  string ProductId;
    public static  string AppDirectory;
    public static  string TempPath;
    public static  string ResourcePath;
    public static  string SelectedDataPath;
    public static  string SelectedDataFile;
    public static  string DataRoot;
    public static  Player EffectsPlayer;
    public static  Player MusicPlayer;
    public static  Player PrimaryPlayer;
    public static  Player SecondaryPlayer;
    public static  StringCatalog Strings;
    public static  int Stage;
    public static  int Mode;
    public static  ActivationService License;
    public static  LogUploader  Log;
    public static  EntryCatalog Notices;
    public static string UserDataRoot = string.Empty;
    public static string UserDataPath = string.Empty;
    /// <summary>
    /// Output mode codes 0 to 2, compared against Session.OutputModes by StartupGate; they are
    /// plain mutable ints, not constants.
    /// </summary>
    public static int OutputSound = 0;
    public static int OutputClipboard = 1;
    public static int OutputSpeech = 2;
    public static int StateLocked = 3;
    /// <summary>
    /// Slot indexes 0 and 1 choose the primary or secondary player and index the per-slot session
    /// arrays.
    /// </summary>
    public static int SlotPrimary = 0;
    public static int SlotSecondary = 1;


    /// <summary>
    /// Chooses which marker file makes a folder count as a save: LoadRom.dll when false,
    /// DataMake.exe when true.
    /// </summary>
    public static bool UseAlternateLayout = false;


    public static List<string> GetSaveNames()
    {
        List<string> names = new List<string>();

        // Only direct children of DataRoot are scanned; a missing DataRoot throws here because
        // nothing catches it.
        string[] directories = Directory.GetDirectories( DataRoot, "*", SearchOption.TopDirectoryOnly );
        foreach ( string directory in directories )
        {
            // The name kept is the text after the last separator, so C:\Game2ch\TeamA gives TeamA.
            int separator = directory.LastIndexOf( Path.DirectorySeparatorChar );

            if ( UseAlternateLayout == false )
            {
                if ( File.Exists( directory + @"\LoadRom.dll" ) == false )
                {
                    continue;
                }
            }
            else
            {
                if ( File.Exists( directory + @"\DataMake.exe" ) == false )
                {
                    continue;
                }
            }

            names.Add( directory.Substring( separator + 1 ) );
        }

        return names;
    }


    /// <summary>
    /// Returns true when the named folder lacks the layout's marker file, including when the folder
    /// does not exist. Returns false when the marker is present or when any call throws.
    /// </summary>
    public static bool IsNameAvailable( string name )
    {
        try
        {
            // The result is discarded; this call can only affect the outcome by throwing (for
            // example on an invalid name), which leads to false.
            Directory.GetDirectories( DataRoot, name, SearchOption.TopDirectoryOnly );

            if ( UseAlternateLayout == false )
            {
                if ( File.Exists( DataRoot + @"\" + name + @"\LoadRom.dll" ) == false )
                {
                    return true;
                }
            }
            else
            {
                if ( File.Exists( DataRoot + @"\" + name + @"\DataMake.exe" ) == false )
                {
                    return true;
                }
            }
        }
        catch
        {
            ;
        }

        return false;
    }


    /// <summary>
    /// Succeeds at once when a decoded code is already held; otherwise it falls back to
    /// ActivateWithStoredKey.
    /// </summary>
    public static bool IsRegistered()
    {
        if ( License.DecodedCode != string.Empty )
        {
            return true;
        }

        if ( License.ActivateWithStoredKey() == false )
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Same shape as IsRegistered, but the fallback is TryStoredKey.
    /// </summary>
    public static bool IsActivated()
    {
        if ( License.DecodedCode != string.Empty )
        {
            return true;
        }

        if ( License.TryStoredKey() == false )
        {
            return false;
        }

        return true;
    }


    public static void ShowMessage( string message )
    {
        MessageDialog dialog = new MessageDialog();
        dialog.ShowMessage( message );
    }


    public static bool Confirm( string message )
    {
        MessageDialog dialog = new MessageDialog();
        return dialog.Confirm( message );
    }


    /// <summary>
    /// An empty catalogue entry counts as missing, so the caller's fallback text is returned
    /// instead.
    /// </summary>
    public static string GetTextOrDefault( int section, int index, string fallback )
    {
        string text = Strings.GetString( section, index );
        if ( text == string.Empty )
        {
            text = fallback;
        }

        return text;
    }
}
