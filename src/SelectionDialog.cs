/*
 * Shows a list of strings and reports the one the user chose. The caller fills Items and may set
 * Title, then shows the form; Load copies Items into the list box in order and selects the first
 * row. The OK button, a double-click or Enter store the list box index and the matching Items
 * string, then set DialogResult to OK. The back button sets Cancel and leaves SelectedIndex as it
 * was.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System.Windows.Forms;


public sealed class SelectionDialog : System.Windows.Forms.Form {
    //リストボックスの表示順
    public List<string> Items;
    //決定ボタンを押したか
    public int SelectedIndex;
    //選択値
    public string SelectedValue;
    //フォーム名
    public string Title;
    private System.ComponentModel.IContainer components;
    //リストボックス
    private ListBox listBox1;
    //ボタン
    private Button button1;
    private Button button2;

    public SelectionDialog ()
    {
        InitializeComponent ();

        Items = new List<string> ();

        SelectedIndex = -1;
    }

    //フォームロード
    private void SelectionDialog_Load (object sender, System.EventArgs e)
    {
        // Items must be filled before the form loads. The list box gets the same order, so a list
        // box index is also an Items index.
        for (int i=0; i<Items.Count; i++) {
            listBox1.Items.Add (Items [i]);
        }
        if (listBox1.Items.Count > 0) {
            // Preselecting the first row lets Enter confirm at once.
            listBox1.SelectedIndex = 0;
        }
        this.Text = Title;
        button1.Text = "けってい";
        button2.Text = "もどる";
        // AccessibleName gets the same title as the caption.
        this.AccessibleName = this.Text;
    }

    //リストボックスにタイトルを設定
    public void SetTitle (string str)
    {
        Title = str;
    }

    //戻るボタンを押した時の処理
    private void button2_Click (object sender, System.EventArgs e)
    {
        // On a form shown with ShowDialog, setting DialogResult closes it.
        this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    }

    //OKボタンを押した時の処理
    private void button1_Click (object sender, System.EventArgs e)
    {
        // This is -1 when no row is selected, and SelectedValue then keeps its previous value.
        SelectedIndex = listBox1.SelectedIndex;
        if (SelectedIndex > -1) {
            SelectedValue = Items [SelectedIndex];
        }
        this.DialogResult = System.Windows.Forms.DialogResult.OK;
    }

    //ダブルクリックで決定
    private void listBox1_MouseDoubleClick (object sender, MouseEventArgs e)
    {
        // Passes a null sender and null args, which button1_Click does not use.
        button1_Click (null, null);
    }

    //キー入力
    private void listBox1_KeyPress (object sender, KeyPressEventArgs e)
    {
        // '\r' is the character KeyPress reports for the Enter key.
        if (e.KeyChar == '\r') {
            button1_Click (null, null);
        }
    }

    protected override void Dispose (bool disposing)
    {
        // Releases designer components only on explicit disposal; base.Dispose then disposes the
        // child controls.
        if (disposing && components != null) {
            components.Dispose ();
        }
        base.Dispose (disposing);
    }

    private void InitializeComponent ()
    {
        this.listBox1 = new System.Windows.Forms.ListBox ();
        this.button1 = new System.Windows.Forms.Button ();
        this.button2 = new System.Windows.Forms.Button ();
        this.SuspendLayout ();
        //
        // listBox1
        //
        this.listBox1.BackColor = System.Drawing.Color.Black;
        this.listBox1.Font = new System.Drawing.Font ("ＭＳ Ｐゴシック", 30F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
        this.listBox1.ForeColor = System.Drawing.Color.White;
        this.listBox1.FormattingEnabled = true;
        this.listBox1.ItemHeight = 40;
        this.listBox1.Location = new System.Drawing.Point (12, 12);
        this.listBox1.Name = "listBox1";
        this.listBox1.Size = new System.Drawing.Size (589, 364);
        this.listBox1.TabIndex = 0;
        // Double-click and Enter both go to the OK handler, so either confirms the selection.
        this.listBox1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler (this.listBox1_MouseDoubleClick);
        this.listBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler (this.listBox1_KeyPress);
        //
        // button1
        //
        this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.button1.Font = new System.Drawing.Font ("ＭＳ Ｐゴシック", 30F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
        this.button1.ForeColor = System.Drawing.Color.White;
        this.button1.Location = new System.Drawing.Point (12, 395);
        this.button1.Name = "button1";
        this.button1.Size = new System.Drawing.Size (264, 64);
        this.button1.TabIndex = 1;
        this.button1.Text = "けってい";
        this.button1.UseVisualStyleBackColor = true;
        this.button1.Click += new System.EventHandler (this.button1_Click);
        //
        // button2
        //
        this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.button2.Font = new System.Drawing.Font ("ＭＳ Ｐゴシック", 30F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
        this.button2.ForeColor = System.Drawing.Color.White;
        this.button2.Location = new System.Drawing.Point (337, 395);
        this.button2.Name = "button2";
        this.button2.Size = new System.Drawing.Size (264, 64);
        this.button2.TabIndex = 2;
        this.button2.Text = "もどる";
        this.button2.UseVisualStyleBackColor = true;
        this.button2.Click += new System.EventHandler (this.button2_Click);
        //
        // SelectionDialog
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 12F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.Black;
        this.ClientSize = new System.Drawing.Size (613, 491);
        this.Controls.Add (this.button2);
        this.Controls.Add (this.button1);
        this.Controls.Add (this.listBox1);
        this.Name = "SelectionDialog";
        this.Text = "SelectionDialog";
        // Load is where Items reaches the list box, so this handler must be attached before the
        // form is shown.
        this.Load += new System.EventHandler (this.SelectionDialog_Load);
        this.ResumeLayout (false);
    }
}
