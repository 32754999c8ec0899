/*
 * A Windows Forms dialog lists entries and hands the user's pick back to its caller through public
 * fields. Mode, set before the form loads, decides the content: 0 lists the "game*" subdirectories
 * of Launcher.DataDirectory, each with a process name read from it, while any other value lists
 * the first three Launcher.ProcessNames and hides the edit and delete buttons. Form_Load sets
 * localized texts through AppState and then calls List. Every choosing path ends in SelectCurrent,
 * which stores ChosenIndex and SelectedValue and closes with OK.
 */
using System;
using System.Windows.Forms;

public sealed class SelectionDialog2 : System.Windows.Forms.Form
{
    /// <summary>
    /// Holds full paths in the same order as the list items, so SelectedIndex indexes it directly.
    /// </summary>
    private string[] paths;

    public string SelectedValue;
   
    /// <summary>
    /// Must be set before the form is shown, since Form_Load and List both read it.
    /// </summary>
    public int Mode;

    public int ChosenIndex;
    
    private CsvDataFile csvData;

    /// <summary>
    /// Set only when the delete-all prompt is answered Yes; the dialog still closes with OK and a
    /// selection.
    /// </summary>
    public bool ConfirmedDelete;

    private System.ComponentModel.IContainer components;

    private ListBox lstFormat;
    private Button btnSelect;
    private Button btnRev;
    private Button btnClose;
    private Button btnDel;
    private Button btnALLDel;
    
    public SelectionDialog2()
    {
        InitializeComponent();
        csvData = new CsvDataFile();
        
    }
    
    private void Form_Load(object sender, System.EventArgs e)
    {
        if (Mode != 0)
        {
            // Outside mode 0 these three entries are fixed once here, and List never refreshes
            // them.
            this.paths = new string[3];
            this.paths[0] = Launcher.ProcessNames[0];
            this.paths[1] = Launcher.ProcessNames[1];
            this.paths[2] = Launcher.ProcessNames[2];

            btnRev.Visible = false;
            btnDel.Visible = false;
            btnALLDel.Visible = false;
            btnSelect.Text = AppState.GetTextOrDefault(3, 2, "선택");
        }
        else
            btnSelect.Text = AppState.GetTextOrDefault(3, 3, "추가");
        
        this.Text = AppState.GetTextOrDefault(3, 1, "불러오기");
        btnRev.Text = AppState.GetTextOrDefault(3, 4, "수정");
        btnDel.Text = AppState.GetTextOrDefault(3, 5, "삭제");
        btnALLDel.Text = AppState.GetTextOrDefault(3, 6, "전체삭제");
        btnClose.Text = AppState.GetTextOrDefault(3, 7, "취소");
        this.List();        
    }

        
    private void List()
    {
        this.lstFormat.Items.Clear();
        // Mode 0 rereads the disk on every call, so the list reflects renames and deletes.
        if(Mode == 0)
            this.paths = Launcher.GetSubdirectories(Launcher.DataDirectory, "game*");

        // With no entries nothing is selected, SelectedIndex stays -1, and every handler's guard
        // returns early.
        if (this.paths.Length < 1)
        {
            return;
        }

        for (int i = 0; i < this.paths.Length; i++)
        {
            // Example: DataDirectory "C:\data\" and path "C:\data\game3" give "game3", shown as
            // "3". The number from ReadInt must be a valid ProcessNames index.
            string name = this.paths[i].Replace(Launcher.DataDirectory, String.Empty);
            if (Mode == 0)
                name = name + "   " + Launcher.ProcessNames[this.csvData.ReadInt(this.paths[i])];
            this.lstFormat.Items.Add(name.Replace("game", String.Empty));
        }
        this.lstFormat.SelectedIndex = 0;
    }

    private void lstFormat_DoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (this.lstFormat.SelectedIndex < 0)
            return;

        this.SelectCurrent();
    }
    
    /// <summary>
    /// Any key pressed in the list chooses the current item.
    /// </summary>
    private void lstFormat_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
        if (this.lstFormat.SelectedIndex < 0)
            return;

        this.SelectCurrent();
    }    

    private void SelectCurrent()
    {
        ChosenIndex = this.lstFormat.SelectedIndex;
        SelectedValue = this.paths[ChosenIndex];
        Close();
        this.DialogResult = DialogResult.OK;        
    }
    
    private void btnClose_Click(object sender, System.EventArgs e)
    {
        Close();
        this.DialogResult = DialogResult.Cancel;        
    }
        
    private void btnSelect_Click(object sender, System.EventArgs e)
    {
        if (this.lstFormat.SelectedIndex < 0)
            return;

        this.SelectCurrent();
    }
    
    private void btnRev_Click(object sender, System.EventArgs e)
    {
        if (this.lstFormat.SelectedIndex < 0)
            return;

        // Moves the selected directory to a free path under DataDirectory, then reloads the list.
        string strKey = Launcher.FindFreePath(Launcher.DataDirectory);
        int index = this.lstFormat.SelectedIndex;
        Launcher.ReplaceDirectory(this.paths[index], strKey);
        this.List();
    }

    
    private void btnDel_Click(object sender, System.EventArgs e)
    {
        if (this.lstFormat.SelectedIndex < 0)
            return;

        int i = this.lstFormat.SelectedIndex;
        Launcher.DeleteDirectorySafe(this.paths[i]);
        this.List();
    }

    
    
    /// <summary>
    /// Deletes nothing itself; it only confirms, flags ConfirmedDelete and closes.
    /// </summary>
    private void btnALLDel_Click(object sender, EventArgs e)
    {
        if (this.lstFormat.SelectedIndex < 0)
            return;

        if (MessageBox.Show(AppState.GetTextOrDefault(3, 10, "선택한 데이터를 전부 삭제하시겠습니까?"), "전체 삭제", MessageBoxButtons.YesNo) != DialogResult.Yes)
            return;
        
        this.ConfirmedDelete = true;        
        this.SelectCurrent();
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
        this.lstFormat = new ListBox();
        this.btnSelect = new Button();
        this.btnRev = new Button();
        this.btnClose = new Button();
        this.btnDel = new Button();
        this.btnALLDel = new Button();
        this.SuspendLayout();
        // 
        // lstFormat
        // 
        this.lstFormat.BackColor = System.Drawing.Color.Black;
        this.lstFormat.Font = new System.Drawing.Font("굴림", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
        this.lstFormat.ForeColor = System.Drawing.Color.White;
        this.lstFormat.FormattingEnabled = true;
        this.lstFormat.ItemHeight = 27;
        this.lstFormat.Location = new System.Drawing.Point(28, 12);
        this.lstFormat.Name = "fctList";
        this.lstFormat.Size = new System.Drawing.Size(395, 247);
        this.lstFormat.TabIndex = 0;
        this.lstFormat.KeyPress += new KeyPressEventHandler(lstFormat_KeyPress);
        this.lstFormat.MouseDoubleClick += new MouseEventHandler(lstFormat_DoubleClick);       
        // 
        // btnSelect
        // 
        this.btnSelect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnSelect.Font = new System.Drawing.Font("굴림", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
        this.btnSelect.ForeColor = System.Drawing.Color.White;
        this.btnSelect.Location = new System.Drawing.Point(28, 286);
        this.btnSelect.Name = "btnNew";
        this.btnSelect.Size = new System.Drawing.Size(106, 52);
        this.btnSelect.TabIndex = 1;
        this.btnSelect.Text = "추가";
        this.btnSelect.UseVisualStyleBackColor = true;
        this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
        // 
        // btnRev
        // 
        this.btnRev.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnRev.Font = new System.Drawing.Font("굴림", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
        this.btnRev.ForeColor = System.Drawing.Color.White;
        this.btnRev.Location = new System.Drawing.Point(162, 286);
        this.btnRev.Name = "btnSave";
        this.btnRev.Size = new System.Drawing.Size(126, 52);
        this.btnRev.TabIndex = 2;
        this.btnRev.Text = "수정";
        this.btnRev.UseVisualStyleBackColor = true;
        this.btnRev.Click += new System.EventHandler(this.btnRev_Click);
        // 
        // btnClose
        // 
        this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnClose.Font = new System.Drawing.Font("굴림", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
        this.btnClose.ForeColor = System.Drawing.Color.White;
        this.btnClose.Location = new System.Drawing.Point(317, 421);
        this.btnClose.Name = "btnClose";
        this.btnClose.Size = new System.Drawing.Size(106, 52);
        this.btnClose.TabIndex = 5;
        this.btnClose.Text = "취소";
        this.btnClose.UseVisualStyleBackColor = true;
        this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
        // 
        // btnDel
        // 
        this.btnDel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnDel.Font = new System.Drawing.Font("굴림", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
        this.btnDel.ForeColor = System.Drawing.Color.White;
        this.btnDel.Location = new System.Drawing.Point(304, 286);
        this.btnDel.Name = "btnDel";
        this.btnDel.Size = new System.Drawing.Size(126, 52);
        this.btnDel.TabIndex = 3;
        this.btnDel.Text = "삭제";
        this.btnDel.UseVisualStyleBackColor = true;
        this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
        // 
        // btnALLDel
        //
        this.btnALLDel.FlatStyle = FlatStyle.Flat;
        this.btnALLDel.Font = new System.Drawing.Font("굴림", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
        this.btnALLDel.ForeColor = System.Drawing.Color.White;
        this.btnALLDel.Location = new System.Drawing.Point(28, 353);
        this.btnALLDel.Name = "btnALLDel";
        this.btnALLDel.Size = new System.Drawing.Size(395, 52);
        this.btnALLDel.TabIndex = 4;
        this.btnALLDel.Text = "전체삭제";
        this.btnALLDel.UseVisualStyleBackColor = true;
        this.btnALLDel.Click += new EventHandler(btnALLDel_Click);
        // Form3
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.Black;
        this.ClientSize = new System.Drawing.Size(456, 494);
        this.ControlBox = false;
        this.Controls.Add(this.btnALLDel);
        this.Controls.Add(this.btnDel);
        this.Controls.Add(this.btnClose);
        this.Controls.Add(this.btnRev);
        this.Controls.Add(this.btnSelect);
        this.Controls.Add(this.lstFormat);
        this.Name = "Form3";
        this.Text = "Form3";
        this.Load += new System.EventHandler(this.Form_Load);
        this.ResumeLayout(false);

    }
}
