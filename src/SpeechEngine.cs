/*
 * Presents one voice list and one speak, stop and volume interface over three back ends: drivers
 * reached through the native DLL (kinds 0 to 4), voice tokens from a COM object (KindSapi), and
 * System.Speech's SpeechSynthesizer (KindSpeechSynth). Initialize must succeed before LoadVoices,
 * since it creates the Voices list that LoadVoices clears and refills. SelectVoice or SelectEntry
 * sets selectedIndex into Voices. SpeakText, StopSpeaking and SetVolume read that entry's Kind to
 * choose the back end. The dllReady and comReady flags record which back ends are up, and Shutdown
 * clears both.
 */
using System;
using System.Collections.Generic;
using System.Speech.Synthesis;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;


// 音声クラス
public sealed class SpeechEngine
{
    /// <summary>
    /// One row of the voice list. Kind picks the back end. Index is the position within that back
    /// end's own enumeration and stays 0 for driver entries. Voice is set only for COM entries.
    /// </summary>
    public struct VoiceEntry
    {
        public int Kind;
        public int Index;
        public string Name;
        public string DisplayName;
        public string Language;
        public string Gender;

        public VoiceToken Voice;

        /// <summary>
        /// List controls display an item through ToString, so they show Name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public List<VoiceEntry> Voices;
    private int selectedIndex;
    private SpeechSynthesizer synthesizer;
    private IVoiceCom voiceCom;
    /// <summary>
    /// The kind values are plain fields: KindPcTalker is 0 by default, kinds 0 to 4 match the loop
    /// counter in LoadVoices, and every value below KindSapi is treated as a driver kind when
    /// selecting.
    /// </summary>
    public int KindPcTalker;
    public int KindXPReader = 1;
    public int KindFocusTalk = 2;
    public int KindCatWalk = 3;
    public int KindNVDA = 4;
    public int KindSapi = 10;
    public int KindSpeechSynth = 11;

    /// <summary>
    /// -1 means no kind; LoadVoices resets it to -1, and SendBraille sends only when it equals
    /// KindNVDA.
    /// </summary>
    public int ActiveKind = -1;
    private bool dllReady;
    private bool comReady;
    private object syncRoot;

    /// <summary>
    /// All native calls go to this DLL; CharSet.Auto marshals strings as UTF-16 on NT-based
    /// Windows, and a DLL that cannot be loaded makes the first call throw DllNotFoundException.
    /// </summary>
    [DllImport("YamSapiX.dll", EntryPoint = "Init", CharSet = CharSet.Auto)]
    public static extern bool Init(string op);
    [DllImport("YamSapiX.dll", EntryPoint = "Init2", CharSet = CharSet.Auto)]
    public static extern bool Init2(string op);
    [DllImport("YamSapiX.dll", EntryPoint = "SerialChkDx", CharSet = CharSet.Auto)]
    public static extern int SerialChkDx(string serial);
    [DllImport("YamSapiX.dll", EntryPoint = "Release")]
    public static extern void Release();
    [DllImport("YamSapiX.dll", EntryPoint = "ReadMessage", CharSet = CharSet.Auto)]
    public static extern void ReadMessage(int index, string text);
    [DllImport("YamSapiX.dll", EntryPoint = "BrailMessage", CharSet = CharSet.Auto)]
    public static extern void BrailMessage(int index, string text);
    [DllImport("YamSapiX.dll", EntryPoint = "StopMessage")]
    public static extern void StopMessage(int index);
    [DllImport("YamSapiX.dll", EntryPoint = "ChkPcTalker")]
    public static extern bool ChkPcTalker();
    [DllImport("YamSapiX.dll", EntryPoint = "ChkXPReader")]
    public static extern bool ChkXPReader();
    [DllImport("YamSapiX.dll", EntryPoint = "ChkFocusTalk")]
    public static extern bool ChkFocusTalk();
    [DllImport("YamSapiX.dll", EntryPoint = "ChkCatWalk")]
    public static extern bool ChkCatWalk();
    [DllImport("YamSapiX.dll", EntryPoint = "ChkNVDA")]
    public static extern bool ChkNVDA();

    public SpeechEngine() { }

    // Dxsapiを初期化
    public bool Initialize()
    {
        // Returns early once Init has succeeded. After a failure or after Shutdown, the next call
        // recreates the list and clears the selection before calling Init again. An exception from
        // Init is not caught here.
        if (dllReady)
        {
            return true;
        }

        syncRoot = new object();

        Voices = new List<VoiceEntry>();
        selectedIndex = -1;

        dllReady = Init(StringDecoder.tg(1912895663));

        return dllReady;
    }

    // 読み上げ機リストを取得
    public List<VoiceEntry> LoadVoices()
    {
        // Rebuilds the list in this order: available driver kinds, then COM voices, then installed
        // System.Speech voices. For example, two driver kinds, two COM tokens and one installed
        // voice give five entries, with the COM voices at positions 2 and 3. selectedIndex is not
        // adjusted here, so select again after reloading.
        Voices.Clear();

        try
        {
            ActiveKind = -1;

            // An exception from any check ends this loop, but entries already added stay and the
            // COM and System.Speech steps still run.
            for (int kind = 0; kind < 5; kind++)
            {
                bool available = false;
                if (kind == 0)
                {
                    available = ChkPcTalker();
                }
                if (kind == 1)
                {
                    available = ChkXPReader();
                }
                if (kind == 2)
                {
                    available = ChkFocusTalk();
                }
                if (kind == 3)
                {
                    available = ChkCatWalk();
                }
                if (kind == 4)
                {
                    available = ChkNVDA();
                }

                if (available)
                {
                    VoiceEntry entry;
                    entry = new VoiceEntry();

                    entry.Kind = kind;
                    if (kind == 0)
                    {
                        entry.Name = StringDecoder.tg(1912895676);
                    }
                    if (kind == 1)
                    {
                        entry.Name = StringDecoder.tg(1912895695);
                    }
                    if (kind == 2)
                    {
                        entry.Name = StringDecoder.tg(1912895710);
                    }
                    if (kind == 3)
                    {
                        entry.Name = StringDecoder.tg(1912895726);
                    }
                    if (kind == 4)
                    {
                        entry.Name = StringDecoder.tg(1912895712);
                    }
                    // Driver entries have the same Name and DisplayName and keep Index 0, so
                    // SelectEntry tells them apart by Kind alone.
                    entry.DisplayName = entry.Name;
                    Voices.Add(entry);
                }
            }
        }
        catch
        {
        }

        try
        {
            // 声优列表获取
            try
            {
                // Both objects are created once and reused on later reloads; Shutdown drops
                // voiceCom, so the next load creates a new one.
                if (synthesizer == null)
                {
                    synthesizer = new SpeechSynthesizer();
                }
                if (voiceCom == null)
                {
                    voiceCom = (IVoiceCom)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(StringDecoder.tg(1912895735))));
                }
                // comReady is reached only after CreateInstance has succeeded; a throw before it
                // goes to the inner catch, so System.Speech voices are still listed.
                comReady = true;
                IItemCollection tokens = ((VoiceProvider)voiceCom).la(string.Empty, string.Empty);
                for (int i = 0; i < tokens.Count; i++)
                {
                    VoiceToken token = tokens.GetItem(i);
                    ((VoiceProvider)voiceCom).ajf = tokens.GetItem(i);
                    VoiceEntry entry;
                    entry = new VoiceEntry();
                    entry.Kind = KindSapi;
                    entry.Index = i;
                    // Name comes from a token attribute, while DisplayName keeps only the
                    // file-name part of ProviderName, the text after its last directory separator.
                    entry.Name = ((IProviderResolver)token).Resolve(StringDecoder.tg(1912895530));
                    entry.DisplayName = ((IProviderResolver)token).ProviderName;
                    entry.DisplayName = System.IO.Path.GetFileName(entry.DisplayName);
                    entry.Gender = ((IProviderResolver)token).Resolve(StringDecoder.tg(1912895521));
                    entry.Voice = token;
                    Voices.Add(entry);
                }
            }
            catch (Exception)
            {
            }

            // index counts installed voices, so Index follows the order that GetInstalledVoices
            // returns.
            int index = 0;
            foreach (InstalledVoice installed in synthesizer.GetInstalledVoices())
            {
                VoiceInfo info;
                info = installed.VoiceInfo;
                VoiceEntry entry;
                entry = new VoiceEntry();
                entry.Kind = KindSpeechSynth;
                entry.Index = index;
                entry.Name = info.Name;
                entry.DisplayName = info.Name;
                entry.Gender = info.Gender.ToString();
                Voices.Add(entry);
                index++;
            }
        }
        catch (Exception)
        {
        }

        return Voices;
    }

    // デフォルトのソフトウェアを取得
    public string GetDefaultVoice()
    {
        int i;

        // Reloads the list as a side effect before searching.
        LoadVoices();

        CultureInfo culture = CultureInfo.CurrentCulture;
        for (i = 0; i < Voices.Count; i++)
        {
            // Picks the first voice whose Name contains the current culture's IETF tag, such as
            // ja-JP; the match is case-sensitive.
            if (Voices[i].Name.IndexOf(culture.IetfLanguageTag) > -1)
            {
                return Voices[i].Name;
            }
        }
        if (Voices.Count > 0)
        {
            // Without a culture match, the first entry's DisplayName is returned; SelectVoice
            // matches on either Name or DisplayName, so both forms of result work there.
            return Voices[0].DisplayName;
        }
        return string.Empty;
    }

    // 読み上げ器を選択
    public void SelectVoice(string name)
    {
        // The native Release call comes first on every selection, whichever kind is then chosen.
        Release();

        if (name == string.Empty)
        {
            name = GetDefaultVoice();
        }

        // selectedIndex stays -1 when no entry matches, and SpeakText, StopSpeaking and SetVolume
        // then return without doing anything.
        selectedIndex = -1;

        for (int i = 0; i < Voices.Count; i++)
        {
            VoiceEntry candidate = Voices[i];
            // When names repeat, the first match on Name or DisplayName wins.
            if ((candidate.Name == name) || (candidate.DisplayName == name))
            {
                selectedIndex = i;
                break;
            }
        }

        if (selectedIndex < 0)
        {
            return;
        }

        VoiceEntry entry = Voices[selectedIndex];

        // Driver kinds only need the check call below, while COM and System.Speech voices are
        // switched by assigning the token or selecting by name.
        if (entry.Kind < KindSapi)
        {
            // ドライバを初期化
            if (entry.Kind == KindPcTalker)
            {
                ChkPcTalker();
            }
            if (entry.Kind == KindXPReader)
            {
                ChkXPReader();
            }
            if (entry.Kind == KindFocusTalk)
            {
                ChkFocusTalk();
            }
            if (entry.Kind == KindCatWalk)
            {
                ChkCatWalk();
            }
            if (entry.Kind == KindNVDA)
            {
                ChkNVDA();
            }
            return;
        }
        else if (entry.Kind == KindSapi)
        {
            ((VoiceProvider)voiceCom).ajf = entry.Voice;
        }
        else if (entry.Kind == KindSpeechSynth)
        {
            // This call has no try around it, so an exception here reaches the caller.
            synthesizer.SelectVoice(entry.Name);
        }
    }
    /// <summary>
    /// Works like SelectVoice but matches Kind and Index together, which identifies one entry
    /// because each back end numbers its own voices and each driver kind appears at most once.
    /// </summary>
    public void SelectEntry(VoiceEntry target)
    {
        Release();

        selectedIndex = -1;

        for (int i = 0; i < Voices.Count; i++)
        {
            VoiceEntry candidate = Voices[i];
            if ((candidate.Kind == target.Kind) && (candidate.Index == target.Index))
            {
                selectedIndex = i;
                break;
            }
        }

        if (selectedIndex < 0)
        {
            return;
        }

        VoiceEntry entry = Voices[selectedIndex];

        if (entry.Kind < KindSapi)
        {
            // ドライバを初期化
            if (entry.Kind == KindPcTalker)
            {
                ChkPcTalker();
            }
            if (entry.Kind == KindXPReader)
            {
                ChkXPReader();
            }
            if (entry.Kind == KindFocusTalk)
            {
                ChkFocusTalk();
            }
            if (entry.Kind == KindCatWalk)
            {
                ChkCatWalk();
            }
            if (entry.Kind == KindNVDA)
            {
                ChkNVDA();
            }
            return;
        }
        else if (entry.Kind == KindSapi)
        {
            ((VoiceProvider)voiceCom).ajf = entry.Voice;
        }
        else if (entry.Kind == KindSpeechSynth)
        {
            synthesizer.SelectVoice(entry.Name);
        }
    }
    // 音声を終了
    public void ShutdownProvider()
    {
        // Calls lb only when the COM object has been set up; comReady stays set afterwards.
        if (comReady)
        {
            try
            {
                // 音声エンジン終了
                voiceCom.lb();
            }
            catch (Exception)
            { }
        }
    }

    // 読上げ器を選択中の文字列を読み上げ
    public void Speak(string text)
    {
        this.SpeakText(text, true);
    }

    /// <summary>
    /// Same as Speak but without the braille output.
    /// </summary>
    public void SpeakSilently(string text)
    {
        this.SpeakText(text, false);
    }

    // 読上げ器を選択中の文字列を読み上げ
    private void SpeakText(string text, bool withBraille)
    {
        if (selectedIndex < 0)
        {
            return;
        }

        VoiceEntry entry = Voices[selectedIndex];

        try
        {
            SpeakFlags flags = SpeakFlags.SVSFlagsAsync | SpeakFlags.SVSFPurgeBeforeSpeak;
            // For System.Speech, current and queued speech is cancelled before the new text
            // starts, so a call replaces earlier speech rather than queuing behind it; driver
            // kinds get the text through ReadMessage with their kind number.
            if (entry.Kind == KindSapi)
            {
                ((VoiceProvider)voiceCom).la(text, flags);
            }
            else if (entry.Kind == KindSpeechSynth)
            {
                synthesizer.SpeakAsyncCancelAll();
                synthesizer.SpeakAsync(text);
            }
            else
            {
                ReadMessage(entry.Kind, text);
            }

            // Braille is sent only when the speech call returned without an exception.
            if (withBraille)
            {
                this.SendBraille(text);
            }
        }
        catch (Exception)
        {
        }
    }


    public void SendBraille(string text)
    {
        // Sends only when ActiveKind is KindNVDA and the DLL is initialized; the first argument is
        // selectedIndex, the position in Voices.
        if ((ActiveKind == KindNVDA) && (dllReady))
        {
            try
            {
                BrailMessage(selectedIndex, text);
            }
            catch
            {
            }
        }
    }

    // 読上げ器停止
    public void Shutdown()
    {
        // Does nothing when no voice is selected.
        if (selectedIndex < 0)
        {
            return;
        }
        if (Voices == null)
        {
            return;
        }

        VoiceEntry entry = Voices[selectedIndex];

        // The native Release runs only while dllReady is set.
        if (dllReady)
        {
            try
            {
                Release();
            }
            catch
            {
            }
        }
        if (comReady)
        {
            try
            {
                // COM cleanup happens only when the selected entry is a COM voice; voiceCom is
                // then set to null so that LoadVoices creates a new object.
                if (entry.Kind == KindSapi)
                {
                    ((VoiceProvider)voiceCom).la();
                    voiceCom = null;
                }
            }
            catch
            {
            }
        }

        // Both flags are cleared even if cleanup failed, so the next Initialize calls Init again
        // and recreates Voices.
        comReady = false;
        dllReady = false;
    }

    // 読上げを停止
    public void StopSpeaking()
    {
        if (selectedIndex < 0)
        {
            return;
        }
        VoiceEntry entry = Voices[selectedIndex];

        // StopMessage receives the selected entry's Kind whenever the DLL is up, whatever back end
        // that entry uses.
        if (dllReady)
        {
            try
            {
                StopMessage(entry.Kind);
            }
            catch
            {
            }
        }

        // System.Speech does not depend on the COM object, so its stop runs even when comReady is
        // false.
        if (comReady || (entry.Kind == KindSpeechSynth))
        {
            try
            {
                if (entry.Kind == KindSapi)
                {
                    ((VoiceProvider)voiceCom).la(string.Empty, SpeakFlags.SVSFlagsAsync | SpeakFlags.SVSFPurgeBeforeSpeak);
                }
                if (entry.Kind == KindSpeechSynth)
                {
                    synthesizer.SpeakAsyncCancelAll();
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Only COM and System.Speech voices take a volume, and driver kinds ignore the call.
    /// SpeechSynthesizer.Volume accepts 0 to 100 and throws for other values, and nothing here
    /// catches that.
    /// </summary>
    public void SetVolume(int volume)
    {
        if (selectedIndex < 0)
        {
            return;
        }

        VoiceEntry entry = Voices[selectedIndex];

        if (entry.Kind == KindSapi)
        {
            ((VoiceProvider)voiceCom).ajg = volume;
        }
        if (entry.Kind == KindSpeechSynth)
        {
            synthesizer.Volume = volume;
        }
    }

    // エラーチェック
    public bool CheckReady()
    {
        if (dllReady)
        {
            try
            {
                return false;
            }
            catch
            {
            }
        }
        return false;
    }
}
