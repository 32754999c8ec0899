/*
 * Draws a title and a list of items on black in a 40-point font, with the selected item in yellow.
 * When the next row would run off the bottom, it starts a new 400-pixel column. Key-ups move
 * SelectedIndex, clamp it, play a feedback sound and redraw. Confirm keys and clicks send the
 * selected id to the chosen handler, and Escape sends -1. items, values and ids are parallel lists
 * created in the Load handler, so items can only be added after the control loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class ScrollingTextView : UserControl
{
	private GoalHandler chosenHandler;

	private System.Drawing.Font font;
	private SolidBrush whiteBrush;
	private SolidBrush yellowBrush;

	private List<string> items;
	private List<string> values;
	private List<int> ids;
	public int SelectedIndex;
	private string title;
	private string configPath;
	private string subtitle;
	/// <summary>
	/// Index of the first item drawn before a column break; 0 also means no break yet.
	/// </summary>
	private int firstWrapIndex;
	private List<int> columnOffsets;

	/// <summary>
	/// Set by KeyDown and cleared by KeyUp, so a confirm key counts only when this control also saw
	/// its press.
	/// </summary>
	private bool keyPressed;
	public bool AllowAdjust;

	private IContainer components;

	public new int Margin = 100;

	public ScrollingTextView()
	{
		this.InitializeComponent();
	}

	public void AddChosenHandler(GoalHandler handler)
	{
		// Adds the handler without a lock: the combined delegate is stored only if the field still
		// holds the value read, otherwise the loop retries with the newer value.
		GoalHandler current = this.chosenHandler;
		GoalHandler previous;
		do
		{
			previous = current;
			GoalHandler combined = (GoalHandler)Delegate.Combine(previous, handler);
			current = System.Threading.Interlocked.CompareExchange<GoalHandler>(ref this.chosenHandler, combined, previous);
		}
		while ((object)current != (object)previous);
	}

	public void RemoveChosenHandler(GoalHandler handler)
	{
		GoalHandler current = this.chosenHandler;
		GoalHandler previous;
		do
		{
			previous = current;
			GoalHandler reduced = (GoalHandler)Delegate.Remove(previous, handler);
			current = System.Threading.Interlocked.CompareExchange<GoalHandler>(ref this.chosenHandler, reduced, previous);
		}
		while ((object)current != (object)previous);
	}

	private void OnControlLoad(object sender, EventArgs e)
	{
		this.items = new List<string>();
		this.values = new List<string>();
		this.ids = new List<int>();
		this.columnOffsets = new List<int>();
		this.InitializeDrawing();

		this.AllowAdjust = false;
	}

	public void ClearItems()
	{
		this.items.Clear();
		this.values.Clear();
		this.ids.Clear();
		this.columnOffsets.Clear();
	}

	public void SetTitlesFromArray(string[] texts)
	{
		this.SetTitles(texts[0], texts[1]);
	}

	public void SetTitles(string titleText, string subtitleText)
	{
		this.title = titleText;
		this.subtitle = subtitleText;
	}

	public void SetConfigPath(string path)
	{
		this.configPath = path;
	}

	public void AddItemFromArray(string[] texts)
	{
		this.AddItem(texts[0], texts[1], Converter.ParseIntSafe(texts[2]));
	}

	public void AddItem(string text, string value, int id)
	{
		this.items.Add(text);
		this.values.Add(value);
		this.ids.Add(id);
	}

	private void InitializeDrawing()
	{
		base.BackColor = Color.Black;

		this.font = new System.Drawing.Font(StringDecoder.tg(1912883020), 40f);
		this.whiteBrush = new SolidBrush(Color.White);
		this.yellowBrush = new SolidBrush(Color.Yellow);
	}

	private void OnControlPaint(object sender, PaintEventArgs e)
	{
		if (!base.Visible)
		{
			return;
		}
		this.DrawItems(e.Graphics);
	}

	public void Redraw()
	{
		// Draws at once through a fresh Graphics rather than waiting for a Paint event, and
		// disposes it afterwards.
		Graphics graphics = base.CreateGraphics();
		this.DrawItems(graphics);
		graphics.Dispose();
	}

	public void DrawItems(Graphics graphics)
	{
		int x = 10;
		int y = 0;
		graphics.DrawString(this.title, this.font, this.yellowBrush, 10f, 10f);
		this.columnOffsets.Clear();
		this.columnOffsets.Add(0);
		this.firstWrapIndex = 0;
		for (int i = 0; i < this.items.Count; i++)
		{
			// Rows are 70 pixels apart, and the first row sits at 70, below the title drawn at 10.
			y += 70;
			if (i == this.SelectedIndex)
			{
				graphics.DrawString(this.items[i], this.font, this.yellowBrush, x, y);
			}
			else
			{
				graphics.DrawString(this.items[i], this.font, this.whiteBrush, x, y);
			}
			// At the designer height of 385, rows land at 70, 140, 210 and 280. After the fourth
			// row, 280 plus 140 exceeds 385, so the next row starts a new column at x plus 400,
			// again at 70.
			if (y + 140 > base.Height)
			{
				if (this.firstWrapIndex == 0)
				{
					this.firstWrapIndex = i;
				}
				y = 0;
				x += 400;
				this.columnOffsets.Add(x);
			}
		}
	}

	private void OnControlKeyUp(object sender, KeyEventArgs e)
	{
		if (!base.Visible)
		{
			return;
		}
		if (e.KeyCode == System.Windows.Forms.Keys.Escape)
		{
			this.PlayFeedback(2);

			// The handler field is invoked directly, so a handler must be added before keys reach
			// the control.
			this.chosenHandler(-1);
			return;
		}

		if (Converter.IsConfirmKey(e.KeyCode))
		{
			if (!this.keyPressed)
			{
				return;
			}
			this.keyPressed = false;
			this.PlayFeedback(1);
			this.chosenHandler(this.GetSelectedId());
			return;
		}
		this.keyPressed = false;

		if (Converter.IsUpKey(e.KeyCode)) { this.SelectedIndex--; }
		if (Converter.IsDownKey(e.KeyCode)) { this.SelectedIndex++; }
		if (Converter.IsPageUpKey(e.KeyCode)) { this.SelectedIndex -= 5; }
		if (Converter.IsPageDownKey(e.KeyCode)) { this.SelectedIndex += 5; }
		if (Converter.IsHomeKey(e.KeyCode)) { this.SelectedIndex = 0; }
		if (Converter.IsEndKey(e.KeyCode)) { this.SelectedIndex = (this.items.Count - 1); }

		if (this.AllowAdjust)
		{
			// Left raises the session volume by 50 and right lowers it, and the result is clamped
			// to -2000 through 0. For example, -30 plus 50 gives 20, which becomes 0. Only a real
			// change updates the music player and restarts its loop.
			int previous = AppState.Session.Volume;
			if (Converter.IsLeftKey(e.KeyCode))
			{
				AppState.Session.Volume = AppState.Session.Volume + 50;
			}
			if (Converter.IsRightKey(e.KeyCode))
			{
				AppState.Session.Volume = AppState.Session.Volume - 50;
			}
			if (AppState.Session.Volume > 0)
			{
				AppState.Session.Volume = 0;
			}
			if (AppState.Session.Volume < -2000)
			{
				AppState.Session.Volume = -2000;
			}
			if (previous != AppState.Session.Volume)
			{
				AppState.MusicPlayer.Volume = AppState.Session.Volume;
				AppState.MusicPlayer.PlayLoop(this.configPath);
			}
		}

		// A move past either end plays sound 2, the same sound as Escape. An in-range move plays
		// sound 0, which also restarts the primary player on the new item.
		if (this.SelectedIndex < 0)
		{
			this.SelectedIndex = 0;
			this.PlayFeedback(2);
			this.Redraw();
		}
		else if (this.SelectedIndex >= this.items.Count)
		{
			this.SelectedIndex = this.items.Count - 1;
			this.PlayFeedback(2);
			this.Redraw();
		}
		else
		{
			this.PlayFeedback(0);
			this.Redraw();
		}
	}

	private void OnControlMouseMove(object sender, MouseEventArgs e)
	{
	}

	private void OnControlKeyPress(object sender, KeyPressEventArgs e)
	{
	}

	private void OnControlMouseClick(object sender, MouseEventArgs e)
	{
		// A click confirms the current selection wherever it lands; the mouse position is not
		// used.
		AppState.PrimaryPlayer.StopJobs();

		this.PlayFeedback(1);
		this.chosenHandler(this.GetSelectedId());
	}

	public new void Show()
	{
		this.SelectedIndex = 0;

		if (this.configPath != string.Empty)
		{
			AppState.MusicPlayer.PlayLoop(this.configPath);
		}

		string[] array = new string[2];
		array[0] = this.subtitle;
		// Reads the first item and value, so at least one item must exist before Show.
		array[1] = this.values[this.SelectedIndex];
		AppState.PrimaryPlayer.StartFiles(this.title + this.items[this.SelectedIndex], array);

		this.Visible = true;
		this.Focus();
	}

	private void PlayFeedback(int kind)
	{
		if (kind == 0)
		{
			AppState.EffectsPlayer.Play(StringDecoder.tg(1912869387));
			if (this.SelectedIndex > -1)
			{
				AppState.PrimaryPlayer.StopJobs();
				AppState.PrimaryPlayer.StartFile(this.items[this.SelectedIndex], this.values[this.SelectedIndex]);
			}
		}
		if (kind == 1)
		{
			AppState.EffectsPlayer.Play(StringDecoder.tg(1912869397));
		}
		if (kind == 2)
		{
			AppState.EffectsPlayer.Play(StringDecoder.tg(1912869411));
		}
	}

	public int GetSelectedId()
	{
		if (this.ids.Count == 0)
		{
			return -1;
		}
		if (this.SelectedIndex >= this.ids.Count)
		{
			return -1;
		}
		return this.ids[this.SelectedIndex];
	}

	private void OnControlKeyDown(object sender, KeyEventArgs e)
	{
		this.keyPressed = true;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		// The font and both brushes are created together in InitializeDrawing, so a non-null font
		// stands for all three.
		if (disposing && this.font != null)
		{
			this.font.Dispose();
			this.whiteBrush.Dispose();
			this.yellowBrush.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.SuspendLayout();
		this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.Name = StringDecoder.tg(1912869425);
		base.Size = new System.Drawing.Size(388, 385);
		base.Load += new System.EventHandler(this.OnControlLoad);
		base.Paint += new System.Windows.Forms.PaintEventHandler(this.OnControlPaint);
		base.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseMove);
		base.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnControlKeyUp);
		base.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseClick);
		base.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnControlKeyPress);
		base.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnControlKeyDown);
		this.ResumeLayout(false);
	}
}
