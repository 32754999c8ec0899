/*
 * Draws a header and a list of lines in a large font on a black panel, highlighting the line at
 * HighlightIndex and wrapping into new columns when the panel height runs out. Callers fill it
 * with SetHeaderAndFooter and AddLine, then call StartDisplay. StartDisplay stops jobs on
 * AppState.PrimaryPlayer and starts a file there with the header and footer. If an action target
 * is set, a one-shot 2-second timer later plays it in a loop on AppState.MusicPlayer. Any key
 * press or mouse release invokes the completed callbacks with 0. The line lists are created in the
 * Load handler, so AddLine and ClearLines need Load to have run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

public sealed class ScrollingTextPanel : UserControl
{
    // Fields
    private TickHandler completed;
    private Font textFont;
    private SolidBrush normalBrush;
    private SolidBrush highlightBrush;
    private IContainer components;
    private List<string> lines;
    private List<int> lineValues;
    /// <summary>
    /// The line at this index uses the yellow brush. An index outside the list highlights nothing.
    /// </summary>
    public int HighlightIndex;
    private System.Windows.Forms.Timer actionTimer;
    private string header;
    public int ScrollInterval = 100;
    /// <summary>
    /// Empty means StartDisplay does not start the action timer.
    /// </summary>
    private string actionTarget = string.Empty;
    private string footer;

    public ScrollingTextPanel()
    {
        InitializeComponent();
    }
    /// <summary>
    /// A lock-free compare-and-swap loop. If another thread changed completed between the read and
    /// the swap, it retries with the newer value so that neither handler is lost.
    /// </summary>
    public void AddCompleted(TickHandler handler)
    {
        TickHandler current = completed;
        while (true)
        {
            TickHandler expected = current;
            current = Interlocked.CompareExchange<TickHandler>(ref completed, (TickHandler)Delegate.Combine(expected, handler), expected);
            if (current == expected)
            {
                return;
            }
        }
    }
    public void RemoveCompleted(TickHandler handler)
    {
        TickHandler current = completed;
        while (true)
        {
            TickHandler expected = current;
            current = Interlocked.CompareExchange<TickHandler>(ref completed, (TickHandler)Delegate.Remove(expected, handler), expected);
            if (current == expected)
            {
                return;
            }
        }
    }
    private void ScrollingTextPanel_Load(object sender, EventArgs e)
    {
        lines = new List<string>();
        lineValues = new List<int>();
        ApplyStyle();
    }
    public void ClearLines()
    {
        // Stopping the timer keeps a pending action from firing after its content has been
        // cleared.
        actionTimer.Stop();
        lines.Clear();
        lineValues.Clear();
    }
    /// <summary>
    /// texts must hold at least two elements.
    /// </summary>
    public void SetHeaderFromArray(string[] texts)
    {
        // texts[0] becomes the header and texts[1] the footer. Any further elements are ignored.
        SetHeaderAndFooter(texts[0], texts[1]);
    }
    public void SetHeaderAndFooter(string header, string footer)
    {
        this.header = header;
        this.footer = footer;
    }
    public void SetActionTarget(string target)
    {
        this.actionTarget = target;
    }
    public void AddLine(string line, int value)
    {
        this.lines.Add(line);
        this.lineValues.Add(value);
    }
    public void StartDisplay()
    {
        AppState.PrimaryPlayer.StopJobs();
        AppState.PrimaryPlayer.StartFile(this.header, footer);
        if (this.actionTarget != string.Empty)
        {
            // The timer stops itself on its first tick, so each StartDisplay plays the target at
            // most once.
            this.actionTimer.Start();
        }
    }
    private void ApplyStyle()
    {
        this.BackColor = Color.Black;
        this.textFont = new Font(StringDecoder.tg(1912883020), 50F);
        this.normalBrush = new SolidBrush(Color.White);
        this.highlightBrush = new SolidBrush(Color.Yellow);
    }
    private void ScrollingTextPanel_Paint(object sender, PaintEventArgs e)
    {
        if (this.Visible)
        {
            DrawLines(e.Graphics);
        }
    }
    /// <summary>
    /// Draws straight onto the control without clearing or invalidating it, so new text lands over
    /// whatever pixels are already there.
    /// </summary>
    public void Redraw()
    {
        Graphics g = this.CreateGraphics();
        DrawLines(g);
        g.Dispose();
    }
    /// <summary>
    /// The header is drawn at (10,10), and lines start at y = 70 in steps of 70. After a line, if y
    /// + 140 exceeds the height, the next line starts at the top of a column 400 pixels to the
    /// right. Example: with a height of 300, lines go at 70, 140 and 210, and the fourth goes at
    /// (410, 70).
    /// </summary>
    public void DrawLines(Graphics g)
    {
        int i;
        int x = 10;
        int y = 0;
        g.DrawString(this.header, this.textFont, this.highlightBrush, 10f, 10f);
        for (i = 0; i < this.lines.Count; i++)
        {
            y += 70;
            if (i == this.HighlightIndex)
            {
                g.DrawString(this.lines[i], this.textFont, this.highlightBrush, x, y);
            }
            else
            {
                g.DrawString(this.lines[i], this.textFont, this.normalBrush, x, y);
            }
            if ((y + 140) > base.Height)
            {
                y = 0;
                x += 400;
            }
        }
    }

    private void ScrollingTextPanel_KeyDown(object sender, KeyEventArgs e)
    {
        // Any key, not a particular one, completes the panel.
        if (this.completed != null)
        {
            completed(0);
        }
    }

    private void ScrollingTextPanel_MouseUp(object sender, MouseEventArgs e)
    {
        if (this.completed != null)
        {
            completed(0);
        }
    }
    private void actionTimer_Tick(object sender, EventArgs e)
    {
        // Stopping first makes the timer one-shot.
        this.actionTimer.Stop();
        if (this.actionTarget != string.Empty)
        {
            AppState.MusicPlayer.PlayLoop(this.actionTarget);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        // The font and both brushes are created together in ApplyStyle, so the font's null check
        // covers all three.
        if (disposing && this.textFont != null)
        {
            this.textFont.Dispose();
            this.normalBrush.Dispose();
            this.highlightBrush.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new Container();
        this.actionTimer = new System.Windows.Forms.Timer(this.components);
        base.SuspendLayout();
        this.actionTimer.Interval = 0x7d0;
        this.actionTimer.Tick += new EventHandler(this.actionTimer_Tick);
        base.AutoScaleDimensions = new SizeF(6f, 12f);
        base.AutoScaleMode = AutoScaleMode.Font;
        this.Name = StringDecoder.tg(1912869625);
        base.Load += new EventHandler(this.ScrollingTextPanel_Load);
        base.Paint += new PaintEventHandler(this.ScrollingTextPanel_Paint);
        base.KeyDown += new KeyEventHandler(this.ScrollingTextPanel_KeyDown);
        base.MouseUp += new MouseEventHandler(this.ScrollingTextPanel_MouseUp);
        base.ResumeLayout(false);
    }
}
