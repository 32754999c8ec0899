using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Black panel that draws a header and lines in large type. Any key or mouse release raises
/// completed(0).
/// </summary>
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
    public int HighlightIndex;
    private System.Windows.Forms.Timer actionTimer;
    private string header;
    public int ScrollInterval = 100;
    private string actionTarget = string.Empty;
    private string footer;

    public ScrollingTextPanel()
    {
        InitializeComponent();
    }
    /// <summary>
    /// The compare-and-swap loop lets handlers be added from several threads without losing one. It
    /// retries until no other thread has changed the field in between.
    /// </summary>
    public void AddCompleted(TickHandler s1)
    {
        TickHandler current = completed;
        while (true)
        {
            TickHandler obj2 = current;
            current = Interlocked.CompareExchange<TickHandler>(ref completed, (TickHandler)Delegate.Combine(obj2, s1), obj2);
            if (current == obj2)
            {
                return;
            }
        }
    }
    public void RemoveCompleted(TickHandler s1)
    {
        TickHandler current = completed;
        while (true)
        {
            TickHandler obj2 = current;
            current = Interlocked.CompareExchange<TickHandler>(ref completed, (TickHandler)Delegate.Remove(obj2, s1), obj2);
            if (current == obj2)
            {
                return;
            }
        }
    }
    /// <summary>
    /// The lists are created only in Load. Calling AddLine or ClearLines before the panel has
    /// loaded throws.
    /// </summary>
    private void ScrollingTextPanel_Load(object sender, EventArgs e)
    {
        lines = new List<string>();
        lineValues = new List<int>();
        ApplyStyle();
    }
    public void ClearLines()
    {
        actionTimer.Stop();
        lines.Clear();
        lineValues.Clear();
    }
    /// <summary>
    /// au must hold at least two elements.
    /// </summary>
    public void SetHeaderFromArray(string[] au)
    {
        SetHeaderAndFooter(au[0], au[1]);
    }
    public void SetHeaderAndFooter(string ep, string eo)
    {
        this.header = ep;
        footer = eo;
    }
    public void SetActionTarget(string ar)
    {
        this.actionTarget = ar;
    }
    public void AddLine(string ea, int ee)
    {
        this.lines.Add(ea);
        this.lineValues.Add(ee);
    }
    public void StartDisplay()
    {
        AppState.PrimarySave.StopJobs();
        AppState.PrimarySave.StartFile(this.header, footer);
        // An empty target means the 2-second action timer is never started.
        if (this.actionTarget != string.Empty)
        {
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
    public void Redraw()
    {
        Graphics g = this.CreateGraphics();
        DrawLines(g);
        g.Dispose();
    }
    /// <summary>
    /// Lines are spaced 70 pixels apart below the header. When the next line would end within 140
    /// pixels of the bottom, drawing moves to a new column 400 pixels to the right and restarts at
    /// the top.
    /// </summary>
    public void DrawLines(Graphics g)
    {
        int num;
        int num2 = 10;
        int num3 = 0;
        g.DrawString(this.header, this.textFont, this.highlightBrush, 10f, 10f);
        for (num = 0; num < this.lines.Count; num++)
        {
            num3 += 70;
            // HighlightIndex is not range-checked. A value outside the list simply highlights
            // nothing.
            if (num == this.HighlightIndex)
            {
                g.DrawString(this.lines[num], this.textFont, this.highlightBrush, (float)num2, (float)num3);
            }
            else
            {
                g.DrawString(this.lines[num], this.textFont, this.normalBrush, (float)num2, (float)num3);
            }
            if ((num3 + 0x8c) > base.Height)
            {
                num3 = 0;
                num2 += 400;
            }
        }
    }

    private void ScrollingTextPanel_KeyDown(object sender, KeyEventArgs e)
    {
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
        // Stopped first so that the action runs once for each StartDisplay.
        this.actionTimer.Stop();
        if (this.actionTarget != string.Empty)
        {
            AppState.StartupSave.AddSingle(this.actionTarget);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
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
