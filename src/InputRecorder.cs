/*
 * Records and replays input commands as a WinForms control. Record and WriteEvent enqueue events
 * into Track, and TryGetNext reads them back unless the recorder is suspended. AppendScratch and
 * LoadRecording fill ScratchTrack, which FlushScratch hands over to Track and SaveRecording turns
 * into text. Key presses pass a debounce check and the IgnoreKeys flag before reaching RecordKey.
 * Initialize must run first, since both queues stay null until then and only some members check
 * for null.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

public sealed class InputRecorder: UserControl
{
    public bool Initialized;
    public CommandQueue Track;
    public CommandQueue ScratchTrack;
    /// <summary>
    /// 前のキー入力の時間
    /// </summary>
    private int lastKeyTick;
    /// <summary>
    /// キー入力のガードタイム
    /// </summary>
    public int Debounce;
    /// <summary>
    /// DisableDebounce clears this and the next ShouldThrottle call sets it back to true, so
    /// disabling skips the debounce check for one call only.
    /// </summary>
    public bool DebounceEnabled = true;
    public bool IsPaused;
    public bool IgnoreKeys;
    private bool suspended;
    public int[] SlotTimes;
    private System.ComponentModel.IContainer components;
    private Timer timer;
    public InputRecorder()
    {
        this.InitializeComponent();
        this.SlotTimes = new int[100];
    }
    private void HandleLoad(object o, System.EventArgs e)
    {
    }
    public void Resume()
    {
        this.suspended = false;
        this.ClearTrack();
    }
    public void Initialize()
    {
        // 再生用
        this.Track = new CommandQueue();
        // 待ち受け用
        this.ScratchTrack = new CommandQueue();
        // The timer starts only if IsPaused is false at this moment; changing IsPaused later does
        // not start or stop it.
        this.Initialized = true;
        if (this.IsPaused == false)
            this.timer.Start();
    }
    /// <summary>
    /// Leaving this override empty skips the base background painting, so the control does not
    /// erase its background before painting.
    /// </summary>
    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
    {
    }
    /// <summary>
    /// キー入力が禁止ならtrue
    /// </summary>
    /// <returns></returns>
    public bool ShouldThrottle()
    {
        // キー入力タイムがあって
        if (this.Debounce > 0 && this.DebounceEnabled)
        {
            // の場合はそれと比べる
            if (this.lastKeyTick > 0 && // 1回とったんであれば
                // 前回との時間が足らんなら抜ける
                this.lastKeyTick + this.Debounce > Environment.TickCount) return true;
            // The time is stamped only when a key passes. Example: Debounce 300 and last stamp
            // 1000; at tick 1200, 1300 > 1200, so the key was throttled above; at tick 1400 it
            // passes and the stamp becomes 1400. A stamp of 0 means no key yet, so the first key
            // always passes.
            this.lastKeyTick = Environment.TickCount;
        }
        this.DebounceEnabled = true;
        return false;
    }
    public void DisableDebounce()
    {
        this.DebounceEnabled = false;
    }
    public void HandlePreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
        // The debounce check runs before IgnoreKeys is tested, so an ignored key still updates the
        // debounce stamp.
        if (this.ShouldThrottle()) return;

        // キー入力を禁止されてたら抜ける
        if (this.IgnoreKeys) return;
        this.RecordKey(e.KeyCode);
    }
    public void RecordKey(System.Windows.Forms.Keys key)
    {
    }
    public int GetPosition()
    {
        if (this.Track != null)
            return this.Track.GetCount();
        return 0;
    }
    public void ClearTrack()
    {
        if (this.Track != null)
            this.Track.Clear();
    }
    public void PlayTrack()
    {
        if (this.Track != null)
            this.Track.ResetTimes();
    }
    public bool TryGetNext(ref CommandKind nid, ref int x1, ref int y1, ref int x2, ref int y2, ref bool sLoop)
    {
        if (this.suspended) return false;
        return this.Track.TryDequeue(ref nid, ref x1, ref y1, ref x2, ref y2, ref sLoop);
    }
    public void Record(CommandKind nid, int x, int y)
    {
        this.Record(nid, x, 0, 0, y);
    }
    public void Record(CommandKind nid, int x, int y, int x2, int y2)
    {
        this.Record(nid, x, y, x2, 0, y2);
    }
    public void Record(CommandKind nid, int x, int y, int x2, int y2, int sLoop)
    {
        // OnEvent runs only when not paused, but the event is written to Track either way.
        if (this.IsPaused == false)
            this.OnEvent(nid, x, y, x2, y2, sLoop);
        this.WriteEvent(nid, x, y, x2, y2, sLoop);
    }
    public void WriteEvent(CommandKind nid, int x, int y)
    {
        this.WriteEvent(nid, x, 0, 0, y);
    }
    public void WriteEvent(CommandKind nid, int x, int y, int x2, int y2)
    {
        this.WriteEvent(nid, x, y, x2, 0, y2);
    }
    public void WriteEvent(CommandKind nid, int x, int y, int x2, int y2, int sLoop)
    {
        // While paused, sLoop is always stored as 0, and the log line shows that 0.
        if (this.IsPaused)
            sLoop = 0;
        AppState.Log.WriteEntry("ChangeSquare:" + nid.ToString() + ":" + x.ToString() + ":" + y.ToString() + ":" + x2.ToString() + ":" + y2.ToString() + ":" + sLoop.ToString());
        this.Track.Enqueue(nid, x, y, x2, y2, sLoop);
    }
    public void OnEvent(CommandKind nid, int x, int y, int x2, int y2, int sLoop)
    {
    }
    public void Play(CommandKind nid, int x)
    {
        this.Play(nid, x, -1, -1, -1);
    }
    public void Play(CommandKind nid, int x, int y)
    {
        this.Play(nid, x, y, -1, -1);
    }
    public void Play(CommandKind nid, int x, int y, int x2)
    {
        this.Play(nid, x, y, x2, -1);
    }
    public void Play(CommandKind nid, int x, int y, int x2, int y2)
    {
        this.Track.RemoveMatching(nid, x, y, x2, y2);
    }
    /// <summary>
    /// Fires every 200 ms once started; ticks are dropped while the control is hidden.
    /// </summary>
    private void HandleTimerTick(object sender, EventArgs e)
    {
        // 表示されてたら
        if (this.Visible)
            this.OnTick(sender, e);
    }
    public void OnTick(object sender, EventArgs e){}
    public int GetScratchPosition()
    {
        return this.ScratchTrack.GetCount();
    }
    public void AppendScratch(CommandKind nid, int x, int y, int x2, int y2)
    {
        this.ScratchTrack.Enqueue(nid, x, y, x2, y2, 0);
    }
    /// <summary>
    /// ScratchTrack is appended to Track before it is cleared; clearing first would hand over
    /// nothing.
    /// </summary>
    public void FlushScratch()
    {
        // 再生中ムービーに待機リストを投げる
        this.Track.Append(this.ScratchTrack);
        // 待機に入ってたリストはいったん片付けても良い
        this.ScratchTrack.Clear();
    }
    /// <summary>
    /// Calls TryDequeue on ScratchTrack until it returns false and writes one "kind,x,y,x2,y2" line
    /// per entry, each ending in a newline; sLoop is not written. Example: kind 2 with 1,2,3,4
    /// gives "2,1,2,3,4" and a newline.
    /// </summary>
    public string SaveRecording()
    {
        string splitter = string.Empty;
        string setMovie;
        CommandKind nid = CommandKind.なし;
        int x = 0;
        int y = 0;
        int x2 = 0;
        int y2 = 0;
        bool sLoop = false;
        while (this.ScratchTrack.TryDequeue(ref nid, ref x, ref y, ref x2, ref y2, ref sLoop))
        {
            setMovie = string.Empty;
            int md = (int)nid;
            setMovie = md.ToString() + "," + x.ToString() + "," + y.ToString() + "," + x2.ToString() + "," + y2.ToString();
            splitter = splitter + setMovie + "\n";
        }
        return splitter;
    }
    /// <summary>
    /// Reads the SaveRecording format back into ScratchTrack after clearing it. Parsing stops at
    /// the first line with fewer than five fields, so the empty piece after a trailing newline ends
    /// the loop. Returns true when at least one line was enqueued.
    /// </summary>
    public bool LoadRecording(string params_)
    {
        string[] eachParamas;		// 各パラメータ用	「,」で区切ったデータの対応が必要
        int i;
        string[] squares = params_.Split('\n');
        bool ret = false;
        // 待機変更をかける
        this.ScratchTrack.Clear();
        for (i = 0; i < squares.Length; i++)
        {
            eachParamas = squares[i].Split(',');
            // パラメータが5個なけりゃ抜ける
            if (eachParamas.Length < 5) break;
            this.ScratchTrack.Enqueue(
                (CommandKind)Converter.ParseIntSafe(eachParamas[0]),
                Converter.ParseIntSafe(eachParamas[1]),
                Converter.ParseIntSafe(eachParamas[2]),
                Converter.ParseIntSafe(eachParamas[3]),
                Converter.ParseIntSafe(eachParamas[4]));
            ret = true;
        }
        return ret;
    }
    public void SetSuspended(bool moveCancel)
    {
        this.SetSuspended(moveCancel, Environment.TickCount);
    }
    public void SetSuspended(bool moveCancel, int sTick)
    {
        this.suspended = moveCancel;
        // Only resuming (false) rebases Track's times, and only once Initialize has created Track.
        if (this.suspended == false && this.Track != null) this.Track.RebaseTimes(sTick);
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// The timer is created inside the components container, so Dispose releases it; Load and
    /// PreviewKeyDown are wired to this control's handlers.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.timer = new System.Windows.Forms.Timer(this.components);
        this.SuspendLayout();
        // 
        // timer1
        // 
        this.timer.Interval = 200;
        this.timer.Tick += new System.EventHandler(this.HandleTimerTick);
        // 
        // MoviePanel
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Name = "MoviePanel";
        this.Load += new System.EventHandler(this.HandleLoad);
        this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.HandlePreviewKeyDown);
        this.ResumeLayout(false);
    }
}
