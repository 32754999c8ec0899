/*
 * Shows a modal message on a black form in a large white label, with a Yes button and an optional
 * No button. ShowMessage leaves No as set, which is hidden from InitializeComponent. Confirm makes
 * No visible and returns true only when Yes was clicked. The Load handler resizes the label to
 * fill the form above a 200-pixel strip and places both buttons 180 pixels from the bottom.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

public sealed class MessageDialog : Form
{
    // Fields
    private IContainer components;
    private Label messageLabel;
    private Button yesButton;
    private Button noButton;

    public MessageDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Runs after the form has its size, so the layout follows the actual form height rather than
    /// the designer values.
    /// </summary>
    private void MessageDialog_Load(object sender, EventArgs e)
    {
        ((MessageDialog)sender).messageLabel.Top = 0;
        ((MessageDialog)sender).messageLabel.Left = 0;
        ((MessageDialog)sender).messageLabel.Width = ((MessageDialog)sender).Width;
        ((MessageDialog)sender).messageLabel.Height = ((MessageDialog)sender).Height - 200;
        ((MessageDialog)sender).yesButton.Top = ((MessageDialog)sender).Height - 180;
        ((MessageDialog)sender).noButton.Top = ((MessageDialog)sender).Height - 180;
        ((MessageDialog)sender).yesButton.Text = StringDecoder.tg(1912869923);
        ((MessageDialog)sender).noButton.Text = StringDecoder.tg(1912869945);
        ((MessageDialog)sender).AccessibleName = ((MessageDialog)sender).Text;
    }

    // Public Methods
    public void ShowMessage(string Message)
    {
        MessageDialog dialog = this;
        dialog.messageLabel.Text = Message;
        // The message also becomes the title, and the Load handler copies that title into
        // AccessibleName.
        dialog.Text = Message;
        dialog.ShowDialog();
    }
    public bool Confirm(string Message)
    {
        MessageDialog dialog = this;
        dialog.messageLabel.Text = Message;
        dialog.Text = Message;
        // Once made visible the No button stays visible, so a later ShowMessage on the same
        // instance also shows it.
        dialog.noButton.Visible = true;
        dialog.ShowDialog();
        // Any result other than Yes, including closing the form some other way, returns false.
        if (dialog.DialogResult == DialogResult.Yes)
        {
            return true;
        }
        return false;
    }

    private void yesButton_Click(object sender, EventArgs e)
    {
        // Setting DialogResult on a form shown with ShowDialog closes it, which ends the modal
        // call.
        base.DialogResult = DialogResult.Yes;
    }
    private void noButton_Click(object sender, EventArgs e)
    {
        base.DialogResult = DialogResult.No;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// ControlBox is false, so the title bar has no close button and the Yes and No buttons are the
    /// visible way out.
    /// </summary>
    private void InitializeComponent()
    {
        this.messageLabel = new Label();
        this.yesButton = new Button();
        this.noButton = new Button();
        base.SuspendLayout();
        this.messageLabel.BackColor = System.Drawing.Color.Black;
        this.messageLabel.Font = new System.Drawing.Font(StringDecoder.tg(1912883020), 50F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        this.messageLabel.ForeColor = System.Drawing.Color.White;
        this.messageLabel.Location = new System.Drawing.Point(12, 20);
        this.messageLabel.Name = StringDecoder.tg(1912870141);
        this.messageLabel.Size = new System.Drawing.Size(190, 67);
        this.messageLabel.TabIndex = 0;
        this.messageLabel.Text = StringDecoder.tg(1912870480);
        this.yesButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
        this.yesButton.Font = new System.Drawing.Font(StringDecoder.tg(1912883020), 30F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        this.yesButton.ForeColor = System.Drawing.Color.White;
        this.yesButton.Location = new System.Drawing.Point(96, 0x15b);
        this.yesButton.Name = StringDecoder.tg(1912869966);
        this.yesButton.Size = new System.Drawing.Size(0xd6, 0x4c);
        this.yesButton.TabIndex = 1;
        this.yesButton.Text = StringDecoder.tg(1912869923);
        this.yesButton.UseVisualStyleBackColor = false;
        this.yesButton.Click += new EventHandler(this.yesButton_Click);
        this.noButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
        this.noButton.Font = new System.Drawing.Font(StringDecoder.tg(1912883020), 30F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        this.noButton.ForeColor = System.Drawing.Color.White;
        this.noButton.Location = new System.Drawing.Point(0x181, 0x15b);
        this.noButton.Name = StringDecoder.tg(1912869954);
        this.noButton.Size = new System.Drawing.Size(0xd6, 0x4c);
        this.noButton.TabIndex = 2;
        this.noButton.Text = StringDecoder.tg(1912869945);
        this.noButton.UseVisualStyleBackColor = false;
        this.noButton.Visible = false;
        this.noButton.Click += new EventHandler(this.noButton_Click);
        base.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.Black;
        base.ClientSize = new System.Drawing.Size(0x2e2, 0x1b3);
        base.ControlBox = false;
        base.Controls.Add(this.noButton);
        base.Controls.Add(this.yesButton);
        base.Controls.Add(this.messageLabel);
        base.Name = StringDecoder.tg(1912869977);
        this.Text = StringDecoder.tg(1912869986);
        base.Load += new EventHandler(this.MessageDialog_Load);
        base.ResumeLayout(false);
    }
}
