/*
 * Holds the settings in fields, with one registry key shared by every method. OpenAndReset must
 * run first, because LoadMain and SaveMain use the key and the arrays it creates. Some stored
 * names differ from the field names: DataFolder is kept as "Notes", OutputModes as "Code0" and
 * "Code1", and VoiceNames as "Tag0" and "Tag1". The defaults set at reset are what LoadMain falls
 * back to for any value not stored yet.
 */
using Microsoft.Win32;

/// <summary>
/// The saved settings under HKCU\Software\&lt;AppName&gt;. OpenAndReset opens the key and sets the
/// defaults, LoadMain reads the stored values over them and SaveMain writes them back.
/// </summary>
public sealed class RegistrySettings
{
    public string AppName = string.Empty;
    private RegistryKey key;

    public string DataFolder;
    public string SerialKey;
    public int[] OutputModes;
    public string[] VoiceNames;

    public string EntryName;
    public string EntryPlace;
    public string EntryText;
    public string EntryMessage;
    public string EntryNote;
    public string EntryNumber;
    public string EntryKind;
    public int RecordId;
    public bool Grayscale;
    public string ChosenName;
    public int LatestSlot;
    public int Volume;

    public void OpenAndReset()
    {
        // CreateSubKey opens the key if it exists, or creates it, and returns it writable, so
        // SaveMain can write through it.
        key = Registry.CurrentUser.CreateSubKey(@"Software\" + AppName);

        DataFolder = string.Empty;
        SerialKey = string.Empty;
        // VoiceNames is indexed by OutputModes.Length in LoadMain and SaveMain, so both arrays
        // must keep the same length, here 2.
        OutputModes = new int[2];
        VoiceNames = new string[] { string.Empty, string.Empty };
        EntryName = string.Empty;
        EntryPlace = string.Empty;
        EntryText = string.Empty;
        EntryMessage = string.Empty;
        EntryNote = string.Empty;
        EntryNumber = string.Empty;
        EntryKind = string.Empty;
        RecordId = 0;
        Grayscale = false;
        ChosenName = string.Empty;
        LatestSlot = 0;
        Volume = 0;
    }

    private string ReadText(string name, string value)
    {
        // GetValue returns the given default when the name is absent. The cast throws if a stored
        // value is not a string.
        return (string)key.GetValue(name, value);
    }

    private int ReadInt(string name, int value)
    {
        // The stored value goes through ToString and ParseIntSafe. A string such as "x1" therefore
        // reads as 0, not as the default.
        return Converter.ParseIntSafe(key.GetValue(name, value).ToString());
    }

    public void LoadMain()
    {
        DataFolder = ReadText("Notes", DataFolder);
        SerialKey = ReadText("SerialKey", SerialKey);
        for (int i = 0; i < OutputModes.Length; i++)
        {
            OutputModes[i] = ReadInt("Code" + i.ToString(), OutputModes[i]);
            VoiceNames[i] = ReadText("Tag" + i.ToString(), VoiceNames[i]);
        }
        EntryName = ReadText("EntryName", EntryName);
        EntryPlace = ReadText("EntryPlace", EntryPlace);
        EntryText = ReadText("EntryText", EntryText);
        EntryMessage = ReadText("EntryMessage", EntryMessage);
        EntryNote = ReadText("EntryNote", EntryNote);
        EntryNumber = ReadText("EntryNumber", EntryNumber);
        EntryKind = ReadText("EntryKind", EntryKind);
        RecordId = ReadInt("RecordId", RecordId);
        // Only a stored 1 means true; 0 and any other number read as false.
        Grayscale = ReadInt("Grayscale", Grayscale ? 1 : 0) == 1;
        ChosenName = ReadText("ChosenName", ChosenName);
        LatestSlot = ReadInt("LatestSlot", LatestSlot);
        Volume = ReadInt("Volume", Volume);
    }

    public void SaveMain()
    {
        key.SetValue("Notes", DataFolder);
        key.SetValue("SerialKey", SerialKey);
        for (int i = 0; i < OutputModes.Length; i++)
        {
            // An int passed to SetValue is stored as a DWORD, and strings as REG_SZ. This is the
            // form ReadInt and ReadText expect.
            key.SetValue("Code" + i.ToString(), OutputModes[i]);
            key.SetValue("Tag" + i.ToString(), VoiceNames[i]);
        }
        key.SetValue("EntryName", EntryName);
        key.SetValue("EntryPlace", EntryPlace);
        key.SetValue("EntryText", EntryText);
        key.SetValue("EntryMessage", EntryMessage);
        key.SetValue("EntryNote", EntryNote);
        key.SetValue("EntryNumber", EntryNumber);
        key.SetValue("EntryKind", EntryKind);
        key.SetValue("RecordId", RecordId);
        key.SetValue("Grayscale", Grayscale ? 1 : 0);
        key.SetValue("ChosenName", ChosenName);
        key.SetValue("LatestSlot", LatestSlot);
        key.SetValue("Volume", Volume);
        // Flush pushes the writes to storage now instead of when the key is closed.
        key.Flush();
    }
}
