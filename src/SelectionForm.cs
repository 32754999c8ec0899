/*
 * Lists rows fetched from a ServerClient and exchanges short messages with it so the user can pick
 * a row and complete a request and accept exchange. On load it creates the client, fills the row
 * list and starts two 3-second timers. refreshTimer rebuilds the rows and plays a notice when
 * their count changes. pollTimer fetches message records and reacts to ranks 1 to 3. Double-click,
 * the select button, or Space or Enter sends a request for the chosen row. A rank-2 reply calls
 * Accept, which stores the selection and sets DialogResult.OK, while the close button sets Cancel.
 * Closing stops both timers and calls FetchStatus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class SelectionForm : Form
{
    // Fields
    private ServerClient server;
    /// <summary>
    /// Set when a request for a row is sent. Cleared by a rank-1 response, a rank-3 record, or
    /// Respond.
    /// </summary>
    public bool AwaitingSelection;
    /// <summary>
    /// Set on KeyDown, so KeyUp acts only on a key whose press also happened in the row list.
    /// </summary>
    private bool keyPressed;
    private IContainer components;
    /// <summary>
    /// These three stay at -1 until Accept fills them.
    /// </summary>
    public int SelectedCode = -1;
    public int SelectedLevel = -1;
    public int SelectedSlot = -1;
    private ListBox rowList;
    private Timer refreshTimer;
    private ListBox messageList;
    private Timer pollTimer;
    private TextBox messageTextBox;
    private Button sendButton;
    private Button hiddenButton;
    private Timer idleTimer;
    private Button closeButton;
    private Button selectButton;
    private Label rowLabel;
    private Label messageLabel;
    private Label inputLabel;

    public SelectionForm()
    {
        InitializeComponent();
    }

    private void SelectionForm_Load(object sender, EventArgs e)
    {
        // The client must exist before RefreshRows, which reads rows through it.
        server = new ServerClient();
        server.LoadConfig();
        RefreshRows();
        refreshTimer.Start();
        pollTimer.Start();
        server.PostEmpty();
        this.Text = AppState.Strings.GetString(6, 2);
        sendButton.Text = AppState.Strings.GetString(5, 2);
        closeButton.Text = AppState.Strings.GetString(5, 3);
        selectButton.Text = AppState.Strings.GetString(5, 4);
        rowLabel.Text = AppState.Strings.GetString(6, 3);
        messageLabel.Text = AppState.Strings.GetString(6, 4);
        inputLabel.Text = AppState.Strings.GetString(6, 5);
        // The first call started from an empty list, so any rows played notice 2. This call plays
        // a notice only if the count changed since.
        RefreshRows();
    }
    private void refreshTimer_Tick(object sender, EventArgs e)
    {
        RefreshRows();
    }

    private void RefreshRows()
    {
        // Records are separated by backslashes and fields by commas. Each non-empty record needs
        // at least eight fields, or the indexing below throws.
        string[] records = server.FetchDefault().Split(new char[] { '\\' });
        ExportRow row;
        string[] fields;
        // Only the length of this array is used, as the row count from before the list is cleared.
        string[] oldRows = new string[this.rowList.Items.Count];
        int selectedPosition = -1;
        if (this.rowList.SelectedItem != null)
        {
            // The selection is remembered by Position, because clearing Items drops the selected
            // object.
            selectedPosition = ((ExportRow)this.rowList.SelectedItem).Position;
        }
        this.rowList.Items.Clear();
        foreach (string record in records)
        {
            if (!(record == string.Empty))
            {
                fields = record.Split(new char[] { ',' });
                row = new ExportRow
                {
                    Position = Converter.ParseIntSafe(fields[0]),
                    Priority = Converter.ParseIntSafe(fields[1]),
                    Key = fields[2],
                    Label = fields[3],
                    Detail = fields[4],
                    Tag = fields[5],
                    Note = fields[6],
                    Comment = fields[7]
                };
                this.rowList.Items.Add(row);
                if ((selectedPosition > -1) && (selectedPosition == row.Position))
                {
                    this.rowList.SelectedIndex = this.rowList.Items.Count - 1;
                }
            }
        }
        // A smaller count plays notice 3 and a larger count plays notice 2. Changed rows with an
        // unchanged count play nothing.
        if (oldRows.Length != this.rowList.Items.Count)
        {
            if (oldRows.Length > this.rowList.Items.Count)
            {
                PlayNotice(3);
                return;
            }
            if (oldRows.Length < this.rowList.Items.Count)
            {
                PlayNotice(2);
            }
        }
    }
    /// <summary>
    /// Records with fewer than three fields are skipped, and a fourth field, when present, sets
    /// Weight. Every record whose rank is not 1 is inserted at the top of the message list with
    /// notice 1. Records are acted on only while handledRank is 0. An accepted rank 1 or any rank 2
    /// sets it and stops further handling in the batch, while a declined rank 1 or a rank 3 does
    /// not.
    /// </summary>
    private void PollMessages()
    {
        LabeledValue item;
        string[] fields;
        int i;
        string[] records = server.FetchList();
        if (records.Length < 1)
        {
            return;
        }
        int handledRank = 0;
        int askerId = 0;
        for (i = 0; i < records.Length; i++)
        {
            fields = records[i].Split(new char[] { ',' });
            if (fields.Length >= 3)
            {
                item = new LabeledValue();
                item.Id = Converter.ParseIntSafe(fields[0]);
                item.Label = fields[1];
                item.Rank = Converter.ParseIntSafe(fields[2]);
                if (fields.Length > 3)
                {
                    item.Weight = Converter.ParseIntSafe(fields[3]);
                }
                if (item.Rank != 1)
                {
                    PlayNotice(1);
                    this.messageList.Items.Insert(0, item);
                }
                if (handledRank == 0 && item.Rank > 0)
                {
                    if (item.Rank == 1)
                    {
                        // Answer 3 is sent for a refusal and is replaced by 2 when the user picks
                        // Yes.
                        int answer = 3;
                        askerId = item.Id;
                        if (MessageBox.Show(AppState.Strings.GetString(2, 1), item.Label, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            handledRank = item.Rank;
                            answer = 2;
                        }
                        Respond(askerId, answer);
                        this.AwaitingSelection = false;
                    }
                    if (item.Rank == 2)
                    {
                        // askerId comes from a rank-1 record earlier in the same batch, or is 0 if
                        // none came first.
                        Accept(server.recordId, askerId, item.Weight);
                        handledRank = item.Rank;
                    }
                    if (item.Rank == 3)
                    {
                        this.AwaitingSelection = false;
                        MessageBox.Show(AppState.Strings.GetString(2, 2));
                    }
                }
            }
        }
    }

    private void PlayNotice(int Type)
    {
        string text = string.Empty;
        // ReadNotice returns the file and fills text through ref. Both are then handed to
        // PrimaryPlayer.StartFile.
        string file = AppState.Notices.ReadNotice(Type, ref text);
        AppState.PrimaryPlayer.StartFile(text, file);
    }

    private void pollTimer_Tick(object sender, EventArgs e)
    {
        // Stopped while the messages are handled, so that no tick polls again inside their boxes.
        pollTimer.Stop();
        PollMessages();
        // Polling resumes only while no DialogResult is set, so after Accept sets OK no further
        // poll runs.
        if (base.DialogResult == DialogResult.None)
        {
            pollTimer.Start();
        }
    }
    private void sendButton_Click(object sender, EventArgs e)
    {
        string text = this.messageTextBox.Text;
        // The box is cleared before the text is sent.
        this.messageTextBox.Text = string.Empty;
        this.server.SendSlot(text, 0);
    }
    private void hiddenButton_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Also called with null arguments by the select button and the key handler, so it must not use
    /// sender or e.
    /// </summary>
    private void rowList_MouseDoubleClick(object sender, MouseEventArgs e)
    {
        ExportRow row;
        int selectedIndex = this.rowList.SelectedIndex;
        if (selectedIndex < 0)
        {
            MessageBox.Show(AppState.Strings.GetString(5, 20));
        }
        else
        {
            row = (ExportRow)this.rowList.Items[selectedIndex];
            // The user's own row, matched against AppState.Session.RecordId, cannot be requested.
            if (row.Position == AppState.Session.RecordId)
            {
                MessageBox.Show(AppState.Strings.GetString(5, 5));
            }
            else
            {
                this.server.SendTagSlot(AppState.Session.EntryName, row.Position, 1);
                this.AwaitingSelection = true;
            }
        }
    }
    /// <summary>
    /// Always returns false.
    /// </summary>
    private bool Respond(int Value, int Type)
    {
        this.server.SendPosition(Value, Type);
        this.AwaitingSelection = false;
        return false;
    }
    private bool Accept(int Value, int Type, int Option)
    {
        this.SelectedCode = Value;
        this.SelectedLevel = Type;
        this.SelectedSlot = Option;
        // Setting DialogResult ends a modal ShowDialog, and the caller can then read the three
        // Selected values.
        base.DialogResult = DialogResult.OK;
        return false;
    }
    private void idleTimer_Tick(object sender, EventArgs e)
    {
    }
    private void closeButton_Click(object sender, EventArgs e)
    {
        base.DialogResult = DialogResult.Cancel;
        base.Close();
    }

    private void selectButton_Click(object sender, EventArgs e)
    {
        rowList_MouseDoubleClick(null, null);
    }

    private void rowList_KeyUp(object sender, KeyEventArgs e)
    {
        if (this.keyPressed)
        {
            if ((e.KeyCode == Keys.Space) || (e.KeyCode == Keys.Return))
            {
                rowList_MouseDoubleClick(null, null);
            }
            this.keyPressed = false;
        }
    }
    private void SelectionForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Runs on every close, including after Accept. The timers are stopped here so no tick runs
        // against a closing form.
        server.FetchStatus();
        refreshTimer.Stop();
        pollTimer.Stop();
    }
    private void rowList_KeyDown(object sender, KeyEventArgs e)
    {
        this.keyPressed = true;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new Container();
        this.rowList = new ListBox();
        this.refreshTimer = new Timer(this.components);
        this.messageList = new ListBox();
        this.pollTimer = new Timer(this.components);
        this.messageTextBox = new TextBox();
        this.sendButton = new Button();
        this.hiddenButton = new Button();
        this.idleTimer = new Timer(this.components);
        this.closeButton = new Button();
        this.selectButton = new Button();
        this.rowLabel = new Label();
        this.messageLabel = new Label();
        this.inputLabel = new Label();
        base.SuspendLayout();
        this.rowList.BackColor = Color.Black;
        this.rowList.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.rowList.ForeColor = Color.White;
        this.rowList.FormattingEnabled = true;
        this.rowList.ItemHeight = 27;
        this.rowList.Location = new Point(12, 45);
        this.rowList.Name = StringDecoder.tg(1912870642);
        this.rowList.Size = new Size(701, 166);
        this.rowList.TabIndex = 1;
        this.rowList.MouseDoubleClick += new MouseEventHandler(this.rowList_MouseDoubleClick);
        this.rowList.KeyUp += new KeyEventHandler(this.rowList_KeyUp);
        this.rowList.KeyDown += new KeyEventHandler(this.rowList_KeyDown);
        this.refreshTimer.Interval = 3000;
        this.refreshTimer.Tick += new EventHandler(this.refreshTimer_Tick);
        this.messageList.BackColor = Color.Black;
        this.messageList.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.messageList.ForeColor = Color.White;
        this.messageList.FormattingEnabled = true;
        this.messageList.ItemHeight = 27;
        this.messageList.Location = new Point(12, 258);
        this.messageList.Name = StringDecoder.tg(1912870402);
        this.messageList.Size = new Size(701, 166);
        this.messageList.TabIndex = 3;
        this.pollTimer.Interval = 3000;
        this.pollTimer.Tick += new EventHandler(this.pollTimer_Tick);
        this.messageTextBox.BackColor = Color.Black;
        this.messageTextBox.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.messageTextBox.ForeColor = Color.White;
        this.messageTextBox.Location = new Point(155, 430);
        this.messageTextBox.Name = StringDecoder.tg(1912881615);
        this.messageTextBox.Size = new Size(558, 34);
        this.messageTextBox.TabIndex = 5;
        this.sendButton.BackColor = Color.Black;
        this.sendButton.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.sendButton.ForeColor = Color.White;
        this.sendButton.Location = new Point(14, 485);
        this.sendButton.Name = StringDecoder.tg(1912870423);
        this.sendButton.Size = new Size(202, 40);
        this.sendButton.TabIndex = 6;
        this.sendButton.Text = StringDecoder.tg(1912870440);
        this.sendButton.UseVisualStyleBackColor = false;
        this.sendButton.Click += new EventHandler(this.sendButton_Click);
        this.hiddenButton.Location = new Point(527, 520);
        this.hiddenButton.Name = StringDecoder.tg(1912881916);
        this.hiddenButton.Size = new Size(43, 24);
        this.hiddenButton.TabIndex = 4;
        this.hiddenButton.Text = StringDecoder.tg(1912896327);
        this.hiddenButton.UseVisualStyleBackColor = true;
        this.hiddenButton.Visible = false;
        this.hiddenButton.Click += new EventHandler(this.hiddenButton_Click);
        this.idleTimer.Interval = 1000;
        this.idleTimer.Tick += new EventHandler(this.idleTimer_Tick);
        this.closeButton.BackColor = Color.Black;
        this.closeButton.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.closeButton.ForeColor = Color.White;
        this.closeButton.Location = new Point(527, 485);
        this.closeButton.Name = StringDecoder.tg(1912881887);
        this.closeButton.Size = new Size(91, 40);
        this.closeButton.TabIndex = 8;
        this.closeButton.Text = StringDecoder.tg(1912870593);
        this.closeButton.UseVisualStyleBackColor = false;
        this.closeButton.Click += new EventHandler(this.closeButton_Click);
        this.selectButton.BackColor = Color.Black;
        this.selectButton.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.selectButton.ForeColor = Color.White;
        this.selectButton.Location = new Point(222, 485);
        this.selectButton.Name = StringDecoder.tg(1912870463);
        this.selectButton.Size = new Size(299, 40);
        this.selectButton.TabIndex = 7;
        this.selectButton.Text = StringDecoder.tg(1912870448);
        this.selectButton.UseVisualStyleBackColor = false;
        this.selectButton.Click += new EventHandler(this.selectButton_Click);
        this.rowLabel.AutoSize = true;
        this.rowLabel.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.rowLabel.ForeColor = Color.White;
        this.rowLabel.Location = new Point(12, 9);
        this.rowLabel.Name = StringDecoder.tg(1912870469);
        this.rowLabel.Size = new Size(78, 27);
        this.rowLabel.TabIndex = 0;
        this.rowLabel.Text = StringDecoder.tg(1912870480);
        this.messageLabel.AutoSize = true;
        this.messageLabel.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.messageLabel.ForeColor = Color.White;
        this.messageLabel.Location = new Point(12, 228);
        this.messageLabel.Name = StringDecoder.tg(1912870501);
        this.messageLabel.Size = new Size(78, 27);
        this.messageLabel.TabIndex = 2;
        this.messageLabel.Text = StringDecoder.tg(1912870480);
        this.inputLabel.AutoSize = true;
        this.inputLabel.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.inputLabel.ForeColor = Color.White;
        this.inputLabel.Location = new Point(12, 437);
        this.inputLabel.Name = StringDecoder.tg(1912870513);
        this.inputLabel.Size = new Size(78, 27);
        this.inputLabel.TabIndex = 4;
        this.inputLabel.Text = StringDecoder.tg(1912870480);
        base.AutoScaleDimensions = new SizeF(6F, 12F);
        base.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.Black;
        base.ClientSize = new Size(804, 626);
        base.Controls.Add(this.inputLabel);
        base.Controls.Add(this.messageLabel);
        base.Controls.Add(this.rowLabel);
        base.Controls.Add(this.messageList);
        base.Controls.Add(this.rowList);
        base.Controls.Add(this.messageTextBox);
        base.Controls.Add(this.selectButton);
        base.Controls.Add(this.closeButton);
        base.Controls.Add(this.hiddenButton);
        base.Controls.Add(this.sendButton);
        base.Name = StringDecoder.tg(1912870301);
        this.Text = StringDecoder.tg(1912870301);
        base.Load += new EventHandler(this.SelectionForm_Load);
        base.FormClosing += new FormClosingEventHandler(this.SelectionForm_FormClosing);
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}
