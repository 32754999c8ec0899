/*
 * Modal text-entry dialog with a large multiline box and OK and Cancel buttons. OK copies the
 * typed text into Result, while Cancel closes and leaves Result empty. When Language is Japanese,
 * the load handler replaces the captions with AppState.Strings section 11 entries 1 to 3, so the
 * catalogue must be loaded before the dialog is shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

public sealed class ConfirmDialog : Form
{
    public enum UiLanguage
    {
        Japanese = 0,
        English = 1,
        Other = 2
    }


    public UiLanguage Language;

    IContainer components = null;

    Button cancelButton;
    Button okButton;
    TextBox inputTextBox;

    public string Result = string.Empty;


    public ConfirmDialog()
    {
        InitializeComponent();


        this.Language = UiLanguage.Japanese;
    }


    private void OnDialogLoad( object sender, EventArgs e )
    {
        if ( this.Language == UiLanguage.Japanese )
        {
            this.Text = AppState.Strings.GetString( 11, 1 );

            this.okButton.Text = AppState.Strings.GetString( 11, 2 );
            this.cancelButton.Text = AppState.Strings.GetString( 11, 3 );
        }
    }


    private void OnOkClick( object sender, EventArgs e )
    {
        this.Result = this.inputTextBox.Text;
        // Setting DialogResult on a modal form closes it, so no Close call is needed.
        this.DialogResult = DialogResult.OK;
    }


    private void OnCancelClick( object sender, EventArgs e )
    {
        this.Close();
    }


    protected override void Dispose( bool disposing )
    {
        if ( disposing && ( this.components != null ) )
        {
            this.components.Dispose();
        }

        base.Dispose( disposing );
    }


    private void InitializeComponent()
    {
        this.cancelButton = new Button();
        this.okButton = new Button();
        this.inputTextBox = new TextBox();
        this.SuspendLayout();

        this.cancelButton.FlatStyle = FlatStyle.Flat;
        this.cancelButton.Font = new Font( "MS UI Gothic", 30F, FontStyle.Regular, GraphicsUnit.Point, ( ( byte )( 128 ) ) );
        this.cancelButton.ForeColor = Color.White;
        this.cancelButton.Location = new Point( 372, 485 );
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new Size( 181, 48 );
        this.cancelButton.TabIndex = 4;
        this.cancelButton.Text = "キャンセル";
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new EventHandler( this.OnCancelClick );

        this.okButton.FlatStyle = FlatStyle.Flat;
        this.okButton.Font = new Font( "MS UI Gothic", 30F, FontStyle.Regular, GraphicsUnit.Point, ( ( byte )( 128 ) ) );
        this.okButton.ForeColor = Color.White;
        this.okButton.Location = new Point( 41, 485 );
        this.okButton.Name = "okButton";
        this.okButton.Size = new Size( 181, 48 );
        this.okButton.TabIndex = 3;
        this.okButton.Text = "ＯＫ";
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new EventHandler( this.OnOkClick );

        this.inputTextBox.BackColor = Color.Black;
        this.inputTextBox.Font = new Font( "MS UI Gothic", 30F, FontStyle.Regular, GraphicsUnit.Point, ( ( byte )( 128 ) ) );
        this.inputTextBox.ForeColor = Color.White;
        this.inputTextBox.Location = new Point( 12, 12 );
        this.inputTextBox.Multiline = true;
        this.inputTextBox.Name = "inputTextBox";
        this.inputTextBox.Size = new Size( 628, 465 );
        this.inputTextBox.TabIndex = 5;

        this.AutoScaleDimensions = new SizeF( 6F, 12F );
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.Black;
        this.ClientSize = new Size( 653, 545 );
        this.Controls.Add( this.inputTextBox );
        this.Controls.Add( this.cancelButton );
        this.Controls.Add( this.okButton );
        this.Name = "ConfirmDialog";
        this.Text = "確認";
        this.Load += new EventHandler( this.OnDialogLoad );
        this.ResumeLayout( false );
        this.PerformLayout();
    }
}
