/*
 * Sends output to sound playback, the clipboard or speech, depending on Mode. Sound goes through
 * DeviceDriver, either directly, with each returned id kept in soundIds for stopping, or through a
 * BatchLoader running on its own thread when several files are given. Bare file names are resolved
 * under BasePath + "..\wav\". In clipboard or speech mode, HandleOutput takes the path or folder
 * argument as text and playback is skipped.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Speech.Synthesis;
using System.Windows.Forms;
using System.IO;

public sealed class Player
{
    private DeviceDriver driver;

    private List<int> soundIds;

    private BatchLoader loader;

    private Thread loaderThread;

    public int Volume;

    public string Description;

    public string BasePath;

    private int lastId = -1;

    private SpeechEngine speech;

    /// <summary>
    /// HandleOutput, StopJobs and StopAll all branch on this value.
    /// </summary>
    public int Mode = AppState.OutputSound;
    /// <summary>
    /// The speech engine is created and initialized here, so LoadVoices and the speech modes work on
    /// a new instance.
    /// </summary>
    public Player()
    {
        this.driver = new DeviceDriver();
        this.soundIds = new List<int>();
        this.speech = new SpeechEngine();
        this.speech.Initialize();
    }

    public List<SpeechEngine.VoiceEntry> LoadVoices()
    {
        return this.speech.LoadVoices();
    }

    public void SelectEntry(SpeechEngine.VoiceEntry entry)
    {
        this.speech.SelectEntry(entry);
    }
    public void SetMode(int mode)
    {
        this.Mode = mode;
        // ApplyMode stores the mode again and passes an empty voice key.
        this.ApplyMode(this.Mode);
    }

    public void ResetEngine()
    {
        this.driver.DefaultId = DeviceDriver.ActiveSlot;
    }

    public void ConnectHandle(IntPtr x)
    {
        this.driver.Initialize(x);
        this.driver.CutVoice(2000);
    }
    public void ApplyMode(int mode)
    {
        this.ApplyModeWithValue(mode, string.Empty);
    }
    /// <summary>
    /// Speech is shut down on every mode change; a voice is selected again only when the new mode
    /// is OutputSpeech.
    /// </summary>
    public void ApplyModeWithValue(int mode, string key)
    {
        this.speech.Shutdown();
        if (mode == AppState.OutputSpeech)
        {
            this.speech.SelectVoice(key);
        }
        this.Mode = mode;
    }
    public bool HasHandles()
    {
        if (this.soundIds.Count > 0) return true;
        return false;
    }
    public void StartFile(string audioPath, string select)
    {
        string[] files = new string[1];
        files[0] = select;
        this.StartFiles(audioPath, files);
    }

    public bool HasFiles()
    {
        // Looks for files matching "?_*.wav" in the wav folder beside BasePath; Directory.GetFiles
        // throws if that folder does not exist.
        if (Directory.GetFiles(this.BasePath + "..\\wav", "?_*.wav", SearchOption.TopDirectoryOnly).Length != 0)
        {
            return true;
        }
        return false;
    }
    public void StartFiles(string audioPath, string[] selects)
    {
        this.StartFilesAsync(audioPath, selects, false);
    }
    public void StartFilesAsync(string audioPath, string[] selects, bool playEnd)
    {
        // In clipboard or speech mode, a non-empty audioPath is sent there as text and no files
        // are loaded.
        if (this.HandleOutput(audioPath))
        {
            return;
        }
        try
        {
            // テキストの存在確認
            if (selects.Length == 0)
            {
                return;
            }

            // とりあえず古いのは終わらす
            if (playEnd && this.loader != null)
                this.loader.Cancel();

            // 新たなプレイヤを作る
            this.loader = new BatchLoader();
            this.loader.Items = new string[selects.Length];
            for (int i = 0; i < selects.Length; i++)
            {
                // A backslash after the first character marks a ready path; a bare name such as
                // "a.wav" becomes BasePath + "..\wav\a.wav".
                if (selects[i].IndexOf("\\") > 0) this.loader.Items[i] = selects[i];
                else this.loader.Items[i] = this.BasePath + "..\\wav\\" + selects[i];
            }
            this.loaderThread = new Thread(this.loader.LoadAll);
            this.loader.Delay = this.Volume;
            // 自分の参照も渡す
            this.loader.SetDriver(this.driver);
            // The thread starts only after Items, Delay and the driver are set, so LoadAll sees
            // them; any exception during this setup is swallowed.
            this.loaderThread.Start();
        }
        catch
        {
        }
    }
    public int PlayAndWait(string p)
    {
        // Stops everything first, then records the returned id so StopJobs can stop it later.
        this.StopAll();
        string castPath = this.BasePath + "..\\wav\\" + p;
        this.lastId = this.driver.PlayAndWait(castPath);
        this.soundIds.Add(this.lastId);
        return this.lastId;
    }
    public int PlayId(int id)
    {
        return this.PlayId(string.Empty, id);
    }
    public int Play(string p)
    {
        return this.Play(string.Empty, p);
    }
    public int PlayId(string p, int id)
    {
        return this.Play(p, id.ToString() + ".wav");
    }
    public void PlayIds(string p, int[] ids)
    {
        this.StopJobs();
        int i;
        string[] sindex = new string[ids.Length];
        for (i = 0; i < ids.Length; i++)
        {
            // Example: ids {3, 7} become "3.wav" and "7.wav", which StartFilesAsync resolves under
            // the wav folder.
            sindex[i] = ids[i].ToString() + ".wav";
        }
        this.StartFiles(p, sindex);
    }
    /// <summary>
    /// サウンドを再生
    /// </summary>
    /// <param name="p">フォルダ指定（必要時のみ使用）</param>
    /// <param name="list">リスト、id.wav or path\id.wav　もしくはIDしか使わないならカンマ区切り</param>
    public int Play(string p, string list)
    {
        // In clipboard or speech mode, p is sent as text and 0 is returned without playing.
        if (this.HandleOutput(p)) return 0;
        // とりあえず古いのは終わらす
        this.StopJobs();
        // A comma after the first character switches to batch loading; that branch returns the id
        // stored by an earlier call, since lastId is not updated there.
        if (list.IndexOf(',') > 0)
        {
            string[] sindex = list.Split(',');
            this.StartFiles(p, sindex); return this.lastId;
        }

        string path = string.Empty;
        if (list.IndexOf("\\") > 0) path = list;
        else path = this.BasePath + "..\\wav\\" + list;

        // Each started id goes into soundIds so StopJobs can stop it, and the current Volume is
        // applied right away.
        this.lastId = this.driver.Play(path);
        this.soundIds.Add(this.lastId);
        this.SetVolume(this.lastId, this.Volume);
        return this.lastId;
    }
    public void PlayLoop(string p)
    {
        // とりあえず古いのは終わらす
        this.StopJobs();
        string castPath = this.BasePath + "..\\wav\\" + p;
        this.lastId = this.driver.PlayLoop(castPath);
        this.soundIds.Add(this.lastId);
        this.SetVolume(this.lastId, this.Volume);
    }
    public void SetPan(int soundId, int pan)
    {
        this.driver.SetPan(soundId, pan);
    }
    public void SetVolume(int soundId, int volume)
    {
        this.driver.SetVolume(soundId, volume);
    }
    public void SetPitch(int soundId, int pitch)
    {
        this.driver.SetPitch(soundId, pitch);
    }
    /// <summary>
    /// Stops each tracked id one by one and drops the loader reference; speech mode only stops
    /// speaking, and clipboard mode does nothing.
    /// </summary>
    public void StopJobs()
    {
        if (this.Mode == AppState.OutputClipboard) return;
        if (this.Mode == AppState.OutputSpeech)
        {
            this.speech.StopSpeaking();
            return;
        }
        //再生中音を停止する
        if (this.loader != null)
            this.loader.Cancel();
        this.loader = null;

        if (this.soundIds.Count < 1) return;
        for (int i = 0; i < this.soundIds.Count; i++)
        {
            this.driver.StopById(this.soundIds[i]);
        }
        this.soundIds.Clear();
    }
    public void StopAll()
    {
        if (this.Mode == AppState.OutputClipboard) return;
        if (this.Mode == AppState.OutputSpeech)
        {
            this.speech.StopSpeaking();
            return;
        }
        // Unlike StopJobs, this clears the whole driver at once and keeps the loader reference
        // after cancelling it.
        this.driver.ClearAll();
        this.soundIds.Clear();
        // 再生中音を停止する
        if (this.loader != null) this.loader.Cancel();
    }
    public void Noop(String text)
    {
    }
    /// <summary>
    /// Returns true when the text went to the clipboard or to speech, and the caller must then skip
    /// playback. An empty path outside OutputSound always returns false.
    /// </summary>
    public bool HandleOutput(String path)
    {
        // This test comes first, so clipboard and speech modes never receive an empty string.
        if (this.Mode != AppState.OutputSound && path == string.Empty)
        {
            return false;
        }
        if (this.Mode == AppState.OutputClipboard)
        {
            // クリップボード
            Clipboard.SetText(path);
            return true;
        }
        // エルモード
        if (this.Mode == AppState.OutputSpeech)
        {
            this.speech.SpeakSilently(path);
            return true;
        }
        return false;
    }
}
