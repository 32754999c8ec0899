/*
 * Two black-themed WinForms dialogs whose captions come from AppState.Strings when they load,
 * replacing the text set in their designer code. EntryForm fills its text boxes and drop-down
 * lists from AppState.Session and lets the user edit them. Its save button copies every value back
 * into the session, then asks a ServerClient to load its config and save a record, keeping the
 * returned recordId on success. MessageForm only shows a composed label and a close button. Both
 * forms expect AppState to be set up before they are shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// State lives in AppState.Session rather than in the form, so each new instance starts from
/// whatever the last save attempt wrote. Values round-trip as display text: button2_Click stores
/// control text, and LoadSettings restores it by matching that text.
/// </summary>
public sealed class EntryForm : Form
{
    /// <summary>
    /// Designer container released in Dispose; no control here is added to it.
    /// </summary>
    private IContainer components;
    private TextBox textBox2;
    private Button button2;
    private ComboBox comboBox3;
    private Label label5;
    private Label label6;
    private Label label7;
    private TextBox textBox4;
    private Label label8;
    private ComboBox comboBox2;
    private Label label9;
    private ComboBox comboBox1;
    private Label label10;
    private TextBox textBox3;
    private Label label12;
    private Button button3;
    private TextBox textBox1;

    /// <summary>
    /// Only builds the controls. List contents and values are filled when Load fires, which happens
    /// once per form instance.
    /// </summary>
    public EntryForm()
    {
        InitializeComponent();
    }

    /// <summary>
    /// LoadSettings and the caption setup touch different properties, so neither overwrites the
    /// other. Every caption written here replaces the placeholder text from InitializeComponent.
    /// </summary>
    void br_Load(object sender, EventArgs e)
    {
        LoadSettings();
        Text = AppState.Strings.GetString(6, 1);
        button2.Text = AppState.Strings.GetString(5, 1);
        button3.Text = AppState.Strings.GetString(5, 3);

        label5.Text = AppState.Strings.GetString(5, 10);
        label6.Text = AppState.Strings.GetString(5, 11);
        label7.Text = AppState.Strings.GetString(5, 13);
        label8.Text = AppState.Strings.GetString(5, 14);
        label9.Text = AppState.Strings.GetString(5, 15);
        label10.Text = AppState.Strings.GetString(5, 16);

        // label12 sits beside textBox1 in the layout, between label6 and label7, which is why its
        // key is out of sequence here.
        label12.Text = AppState.Strings.GetString(5, 12);
    }


    /// <summary>
    /// Fills the lists first, then sets index 0 on each list, then applies saved selections.
    /// Selections can only match items that already exist, so this order matters.
    /// </summary>
    private void LoadSettings()
    {
        textBox2.Text = AppState.Session.EntryName;

        // comboBox3 receives a fixed list of 195 entries. The first uses the same decoded key as
        // the first item of comboBox2 and comboBox1 and the text-box fallbacks below, so that
        // string acts as the shared default choice.
        comboBox3.Items.Add(StringDecoder.tg(1912865570));
        comboBox3.Items.Add(StringDecoder.tg(1912865591));
        comboBox3.Items.Add(StringDecoder.tg(1912865605));
        comboBox3.Items.Add(StringDecoder.tg(1912865623));
        comboBox3.Items.Add(StringDecoder.tg(1912865641));
        comboBox3.Items.Add(StringDecoder.tg(1912865659));
        comboBox3.Items.Add(StringDecoder.tg(1912865420));
        comboBox3.Items.Add(StringDecoder.tg(1912865426));
        comboBox3.Items.Add(StringDecoder.tg(1912865442));
        comboBox3.Items.Add(StringDecoder.tg(1912865460));
        comboBox3.Items.Add(StringDecoder.tg(1912865476));
        comboBox3.Items.Add(StringDecoder.tg(1912865494));
        comboBox3.Items.Add(StringDecoder.tg(1912865511));
        comboBox3.Items.Add(StringDecoder.tg(1912865529));
        comboBox3.Items.Add(StringDecoder.tg(1912865291));
        comboBox3.Items.Add(StringDecoder.tg(1912865304));
        comboBox3.Items.Add(StringDecoder.tg(1912865323));
        comboBox3.Items.Add(StringDecoder.tg(1912865341));
        comboBox3.Items.Add(StringDecoder.tg(1912865359));
        comboBox3.Items.Add(StringDecoder.tg(1912865344));
        comboBox3.Items.Add(StringDecoder.tg(1912865364));
        comboBox3.Items.Add(StringDecoder.tg(1912865385));
        comboBox3.Items.Add(StringDecoder.tg(1912865403));
        comboBox3.Items.Add(StringDecoder.tg(1912865180));
        comboBox3.Items.Add(StringDecoder.tg(1912865199));
        comboBox3.Items.Add(StringDecoder.tg(1912865184));
        comboBox3.Items.Add(StringDecoder.tg(1912865205));
        comboBox3.Items.Add(StringDecoder.tg(1912865220));
        comboBox3.Items.Add(StringDecoder.tg(1912865235));
        comboBox3.Items.Add(StringDecoder.tg(1912865253));
        comboBox3.Items.Add(StringDecoder.tg(1912865268));
        comboBox3.Items.Add(StringDecoder.tg(1912865031));
        comboBox3.Items.Add(StringDecoder.tg(1912865048));
        comboBox3.Items.Add(StringDecoder.tg(1912865065));
        comboBox3.Items.Add(StringDecoder.tg(1912865096));
        comboBox3.Items.Add(StringDecoder.tg(1912865119));
        comboBox3.Items.Add(StringDecoder.tg(1912865107));
        comboBox3.Items.Add(StringDecoder.tg(1912865127));
        comboBox3.Items.Add(StringDecoder.tg(1912865142));
        comboBox3.Items.Add(StringDecoder.tg(1912864904));
        comboBox3.Items.Add(StringDecoder.tg(1912864924));
        comboBox3.Items.Add(StringDecoder.tg(1912864941));
        comboBox3.Items.Add(StringDecoder.tg(1912864959));
        comboBox3.Items.Add(StringDecoder.tg(1912864946));
        comboBox3.Items.Add(StringDecoder.tg(1912864967));
        comboBox3.Items.Add(StringDecoder.tg(1912864976));
        comboBox3.Items.Add(StringDecoder.tg(1912864783));
        comboBox3.Items.Add(StringDecoder.tg(1912864769));
        comboBox3.Items.Add(StringDecoder.tg(1912864784));
        comboBox3.Items.Add(StringDecoder.tg(1912864803));
        comboBox3.Items.Add(StringDecoder.tg(1912864840));
        comboBox3.Items.Add(StringDecoder.tg(1912864858));
        comboBox3.Items.Add(StringDecoder.tg(1912864878));
        comboBox3.Items.Add(StringDecoder.tg(1912864892));
        comboBox3.Items.Add(StringDecoder.tg(1912868740));
        comboBox3.Items.Add(StringDecoder.tg(1912868758));
        comboBox3.Items.Add(StringDecoder.tg(1912868776));
        comboBox3.Items.Add(StringDecoder.tg(1912868795));
        comboBox3.Items.Add(StringDecoder.tg(1912868814));
        comboBox3.Items.Add(StringDecoder.tg(1912868800));
        comboBox3.Items.Add(StringDecoder.tg(1912868821));
        comboBox3.Items.Add(StringDecoder.tg(1912868841));
        comboBox3.Items.Add(StringDecoder.tg(1912868858));
        comboBox3.Items.Add(StringDecoder.tg(1912868620));
        comboBox3.Items.Add(StringDecoder.tg(1912868638));
        comboBox3.Items.Add(StringDecoder.tg(1912868626));
        comboBox3.Items.Add(StringDecoder.tg(1912868647));
        comboBox3.Items.Add(StringDecoder.tg(1912868665));
        comboBox3.Items.Add(StringDecoder.tg(1912868681));
        comboBox3.Items.Add(StringDecoder.tg(1912868698));
        comboBox3.Items.Add(StringDecoder.tg(1912868710));
        comboBox3.Items.Add(StringDecoder.tg(1912868731));
        comboBox3.Items.Add(StringDecoder.tg(1912868495));
        comboBox3.Items.Add(StringDecoder.tg(1912868510));
        comboBox3.Items.Add(StringDecoder.tg(1912868496));
        comboBox3.Items.Add(StringDecoder.tg(1912868514));
        comboBox3.Items.Add(StringDecoder.tg(1912868534));
        comboBox3.Items.Add(StringDecoder.tg(1912868550));
        comboBox3.Items.Add(StringDecoder.tg(1912868573));
        comboBox3.Items.Add(StringDecoder.tg(1912868560));
        comboBox3.Items.Add(StringDecoder.tg(1912868578));
        comboBox3.Items.Add(StringDecoder.tg(1912868599));
        comboBox3.Items.Add(StringDecoder.tg(1912868363));
        comboBox3.Items.Add(StringDecoder.tg(1912868377));
        comboBox3.Items.Add(StringDecoder.tg(1912868395));
        comboBox3.Items.Add(StringDecoder.tg(1912868415));
        comboBox3.Items.Add(StringDecoder.tg(1912868400));
        comboBox3.Items.Add(StringDecoder.tg(1912868417));
        comboBox3.Items.Add(StringDecoder.tg(1912868437));
        comboBox3.Items.Add(StringDecoder.tg(1912868452));
        comboBox3.Items.Add(StringDecoder.tg(1912868472));
        comboBox3.Items.Add(StringDecoder.tg(1912868237));
        comboBox3.Items.Add(StringDecoder.tg(1912868254));
        comboBox3.Items.Add(StringDecoder.tg(1912868245));
        comboBox3.Items.Add(StringDecoder.tg(1912868262));
        comboBox3.Items.Add(StringDecoder.tg(1912868280));
        comboBox3.Items.Add(StringDecoder.tg(1912868298));
        comboBox3.Items.Add(StringDecoder.tg(1912868316));
        comboBox3.Items.Add(StringDecoder.tg(1912868304));
        comboBox3.Items.Add(StringDecoder.tg(1912868348));
        comboBox3.Items.Add(StringDecoder.tg(1912868108));
        comboBox3.Items.Add(StringDecoder.tg(1912868125));
        comboBox3.Items.Add(StringDecoder.tg(1912868141));
        comboBox3.Items.Add(StringDecoder.tg(1912868154));
        comboBox3.Items.Add(StringDecoder.tg(1912868175));
        comboBox3.Items.Add(StringDecoder.tg(1912868190));
        comboBox3.Items.Add(StringDecoder.tg(1912868177));
        comboBox3.Items.Add(StringDecoder.tg(1912868196));
        comboBox3.Items.Add(StringDecoder.tg(1912868216));
        comboBox3.Items.Add(StringDecoder.tg(1912867971));
        comboBox3.Items.Add(StringDecoder.tg(1912867984));
        comboBox3.Items.Add(StringDecoder.tg(1912868000));
        comboBox3.Items.Add(StringDecoder.tg(1912868021));
        comboBox3.Items.Add(StringDecoder.tg(1912868034));
        comboBox3.Items.Add(StringDecoder.tg(1912868052));
        comboBox3.Items.Add(StringDecoder.tg(1912868073));
        comboBox3.Items.Add(StringDecoder.tg(1912868088));
        comboBox3.Items.Add(StringDecoder.tg(1912867849));
        comboBox3.Items.Add(StringDecoder.tg(1912867867));
        comboBox3.Items.Add(StringDecoder.tg(1912867880));
        comboBox3.Items.Add(StringDecoder.tg(1912867898));
        comboBox3.Items.Add(StringDecoder.tg(1912867916));
        comboBox3.Items.Add(StringDecoder.tg(1912867904));
        comboBox3.Items.Add(StringDecoder.tg(1912867924));
        comboBox3.Items.Add(StringDecoder.tg(1912867941));
        comboBox3.Items.Add(StringDecoder.tg(1912867957));
        comboBox3.Items.Add(StringDecoder.tg(1912867721));
        comboBox3.Items.Add(StringDecoder.tg(1912867739));
        comboBox3.Items.Add(StringDecoder.tg(1912867756));
        comboBox3.Items.Add(StringDecoder.tg(1912867749));
        comboBox3.Items.Add(StringDecoder.tg(1912867768));
        comboBox3.Items.Add(StringDecoder.tg(1912867787));
        comboBox3.Items.Add(StringDecoder.tg(1912867807));
        comboBox3.Items.Add(StringDecoder.tg(1912867792));
        comboBox3.Items.Add(StringDecoder.tg(1912867835));
        comboBox3.Items.Add(StringDecoder.tg(1912867594));
        comboBox3.Items.Add(StringDecoder.tg(1912867585));
        comboBox3.Items.Add(StringDecoder.tg(1912867631));
        comboBox3.Items.Add(StringDecoder.tg(1912867616));
        comboBox3.Items.Add(StringDecoder.tg(1912867635));
        comboBox3.Items.Add(StringDecoder.tg(1912867655));
        comboBox3.Items.Add(StringDecoder.tg(1912867673));
        comboBox3.Items.Add(StringDecoder.tg(1912867690));
        comboBox3.Items.Add(StringDecoder.tg(1912867711));
        comboBox3.Items.Add(StringDecoder.tg(1912867459));
        comboBox3.Items.Add(StringDecoder.tg(1912867473));
        comboBox3.Items.Add(StringDecoder.tg(1912867528));
        comboBox3.Items.Add(StringDecoder.tg(1912867548));
        comboBox3.Items.Add(StringDecoder.tg(1912867565));
        comboBox3.Items.Add(StringDecoder.tg(1912867569));
        comboBox3.Items.Add(StringDecoder.tg(1912867356));
        comboBox3.Items.Add(StringDecoder.tg(1912867374));
        comboBox3.Items.Add(StringDecoder.tg(1912867363));
        comboBox3.Items.Add(StringDecoder.tg(1912867376));
        comboBox3.Items.Add(StringDecoder.tg(1912867423));
        comboBox3.Items.Add(StringDecoder.tg(1912867439));
        comboBox3.Items.Add(StringDecoder.tg(1912867454));
        comboBox3.Items.Add(StringDecoder.tg(1912867441));
        comboBox3.Items.Add(StringDecoder.tg(1912867227));
        comboBox3.Items.Add(StringDecoder.tg(1912867245));
        comboBox3.Items.Add(StringDecoder.tg(1912867256));
        comboBox3.Items.Add(StringDecoder.tg(1912867270));
        comboBox3.Items.Add(StringDecoder.tg(1912867290));
        comboBox3.Items.Add(StringDecoder.tg(1912867306));
        comboBox3.Items.Add(StringDecoder.tg(1912867326));
        comboBox3.Items.Add(StringDecoder.tg(1912867313));
        comboBox3.Items.Add(StringDecoder.tg(1912867073));
        comboBox3.Items.Add(StringDecoder.tg(1912867090));
        comboBox3.Items.Add(StringDecoder.tg(1912867110));
        comboBox3.Items.Add(StringDecoder.tg(1912867130));
        comboBox3.Items.Add(StringDecoder.tg(1912867151));
        comboBox3.Items.Add(StringDecoder.tg(1912867164));
        comboBox3.Items.Add(StringDecoder.tg(1912867183));
        comboBox3.Items.Add(StringDecoder.tg(1912867198));
        comboBox3.Items.Add(StringDecoder.tg(1912867186));
        comboBox3.Items.Add(StringDecoder.tg(1912866953));
        comboBox3.Items.Add(StringDecoder.tg(1912866973));
        comboBox3.Items.Add(StringDecoder.tg(1912866979));
        comboBox3.Items.Add(StringDecoder.tg(1912866997));
        comboBox3.Items.Add(StringDecoder.tg(1912867014));
        comboBox3.Items.Add(StringDecoder.tg(1912867029));
        comboBox3.Items.Add(StringDecoder.tg(1912867046));
        comboBox3.Items.Add(StringDecoder.tg(1912867068));
        comboBox3.Items.Add(StringDecoder.tg(1912867057));
        comboBox3.Items.Add(StringDecoder.tg(1912866822));
        comboBox3.Items.Add(StringDecoder.tg(1912866840));
        comboBox3.Items.Add(StringDecoder.tg(1912866858));
        comboBox3.Items.Add(StringDecoder.tg(1912866848));
        comboBox3.Items.Add(StringDecoder.tg(1912866865));
        comboBox3.Items.Add(StringDecoder.tg(1912866883));
        comboBox3.Items.Add(StringDecoder.tg(1912866920));
        comboBox3.Items.Add(StringDecoder.tg(1912866936));
        comboBox3.Items.Add(StringDecoder.tg(1912870795));
        comboBox3.Items.Add(StringDecoder.tg(1912870815));
        comboBox3.Items.Add(StringDecoder.tg(1912870800));


        // Same default entry as comboBox3's first item, placed at index 0.
        comboBox2.Items.Add(StringDecoder.tg(1912865570));

        // Runs for i = 1 through 99, giving 100 items in total. The text of each number equals its
        // index, e.g. "42" sits at index 42.
        for (int i = 1; i < 100; i++)
        {
            comboBox2.Items.Add(i.ToString());
        }

        // Three fixed choices, the first being the shared default string.
        comboBox1.Items.Add(StringDecoder.tg(1912865570));
        comboBox1.Items.Add(StringDecoder.tg(1912870819));
        comboBox1.Items.Add(StringDecoder.tg(1912870838));

        // テキストボックスの初期文字
        if (!string.IsNullOrEmpty(AppState.Session.EntryText))
        {
            // Saved text is used only when it is neither null nor empty.
            textBox1.Text = AppState.Session.EntryText;
        }
        else
        {
            // Falls back to the same default string that heads each list.
            textBox1.Text = StringDecoder.tg(1912865570);
        }

        // 選択肢と初期選択肢紐付け
        comboBox3.SelectedIndex = 0;
        // Index 0 is set on all three lists before the saved values are applied. Unless
        // Converter.SelectComboItem changes the selection, the default first item stays selected.
        comboBox2.SelectedIndex = 0;
        comboBox1.SelectedIndex = 0;

        // 設定保存してた選択肢の紐付け
        Converter.SelectComboItem(comboBox3, AppState.Session.EntryPlace);
        // EntryPlace, EntryNumber and EntryKind hold display text written by button2_Click, so a
        // stored "42" is matched against the item text "42".
        Converter.SelectComboItem(comboBox2, AppState.Session.EntryNumber);
        Converter.SelectComboItem(comboBox1, AppState.Session.EntryKind);
        // The message box takes EntryMessage as stored, with no fallback, unlike the note box
        // below.
        textBox3.Text = AppState.Session.EntryMessage;
        textBox4.Text = AppState.Session.EntryNote;

        // The note is defaulted after assignment by checking the box's own text. An empty stored
        // note therefore shows the shared default string.
        if (textBox4.Text == string.Empty)
        {
            textBox4.Text = StringDecoder.tg(1912865570);
        }

    }

    /// <summary>
    /// Saves the form by copying all seven values into AppState.Session, then running LoadConfig
    /// and SaveRecord on a fresh ServerClient.
    /// </summary>
    private void button2_Click(object sender, EventArgs e)
    {
        ServerClient danzi = new ServerClient();

        // 保存する
        AppState.Session.EntryName = textBox2.Text;
        // All three lists use DropDownList style, so Text is the selected item's text. The session
        // gets strings such as "42" or the default entry, never indices.
        AppState.Session.EntryPlace = comboBox3.Text;
        AppState.Session.EntryText = textBox1.Text;
        AppState.Session.EntryMessage = textBox3.Text;
        AppState.Session.EntryNote = textBox4.Text;
        AppState.Session.EntryNumber = comboBox2.Text;
        AppState.Session.EntryKind = comboBox1.Text;


        // LoadConfig is called on the same new instance before SaveRecord, and nothing reuses the
        // instance afterward.
        danzi.LoadConfig();

        // The session fields are already overwritten before this call. On failure they keep the
        // edited values, the form stays open for another try, and the next opening shows those
        // edits.
        if (danzi.SaveRecord() == true)
        {
            // RecordId changes only on success, so a failed save leaves the previous value in the
            // session.
            AppState.Session.RecordId = danzi.recordId;
            MessageBox.Show(AppState.Strings.GetString(5, 6));
            Close();
        }
        else
        {
            MessageBox.Show(AppState.Strings.GetString(5, 7));
        }
    }

    /// <summary>
    /// Closes without writing to AppState.Session, so edits made in this window are dropped. The
    /// next opening reloads the last saved values.
    /// </summary>
    private void button3_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Disposes the designer container only when called from Dispose(), not from a finalizer, then
    /// lets Form release the controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Each input is placed on the same row as a label: textBox2 by label5, comboBox3 by label6,
    /// textBox1 by label12, textBox4 by label7, comboBox2 by label8, comboBox1 by label9, and
    /// textBox3 by label10. TabIndex runs down the rows from 0 to 13, then to the save button (14)
    /// and the cancel button (15). Every control uses one font key at 20 points with character set
    /// 128.
    /// </summary>
    private void InitializeComponent()
    {
        this.textBox2 = new TextBox();
        this.button2 = new Button();
        this.comboBox3 = new ComboBox();
        this.label5 = new Label();
        this.label6 = new Label();
        this.label7 = new Label();
        this.textBox4 = new TextBox();
        this.label8 = new Label();
        this.comboBox2 = new ComboBox();
        this.label9 = new Label();
        this.comboBox1 = new ComboBox();
        this.label10 = new Label();
        this.textBox3 = new TextBox();
        this.label12 = new Label();
        this.button3 = new Button();
        this.textBox1 = new TextBox();
        this.SuspendLayout();
        // 
        // textBox2
        // 
        this.textBox2.BackColor = Color.Black;
        this.textBox2.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.textBox2.ForeColor = Color.White;
        this.textBox2.Location = new Point(252, 27);
        this.textBox2.Name = StringDecoder.tg(1912891816);
        this.textBox2.Size = new Size(299, 34);
        this.textBox2.TabIndex = 1;
        // 
        // button2
        // 
        this.button2.FlatStyle = FlatStyle.Flat;
        this.button2.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.button2.ForeColor = Color.White;
        this.button2.Location = new Point(12, 444);
        this.button2.Name = StringDecoder.tg(1912870859);
        this.button2.Size = new Size(225, 51);
        this.button2.TabIndex = 14;
        this.button2.Text = StringDecoder.tg(1912870877);
        this.button2.UseVisualStyleBackColor = true;
        this.button2.Click += new EventHandler(this.button2_Click);
        // 
        // comboBox3
        // 
        this.comboBox3.BackColor = Color.Black;
        this.comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBox3.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.comboBox3.ForeColor = Color.White;
        this.comboBox3.FormattingEnabled = true;
        this.comboBox3.Location = new Point(252, 79);
        this.comboBox3.Name = StringDecoder.tg(1912870865);
        this.comboBox3.Size = new Size(296, 35);
        this.comboBox3.TabIndex = 3;
        // 
        // label5
        // 
        this.label5.AutoSize = true;
        this.label5.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.label5.ForeColor = Color.White;
        this.label5.Location = new Point(25, 27);
        this.label5.Name = StringDecoder.tg(1912891799);
        this.label5.Size = new Size(76, 27);
        this.label5.TabIndex = 0;
        this.label5.Text = StringDecoder.tg(1912882195);
        // 
        // label6
        // 
        this.label6.AutoSize = true;
        this.label6.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.label6.ForeColor = Color.White;
        this.label6.Location = new Point(25, 88);
        this.label6.Name = StringDecoder.tg(1912870910);
        this.label6.Size = new Size(89, 27);
        this.label6.TabIndex = 2;
        this.label6.Text = StringDecoder.tg(1912870897);
        // 
        // label7
        // 
        this.label7.AutoSize = true;
        this.label7.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.label7.ForeColor = Color.White;
        this.label7.Location = new Point(25, 198);
        this.label7.Name = StringDecoder.tg(1912870658);
        this.label7.Size = new Size(109, 27);
        this.label7.TabIndex = 6;
        this.label7.Text = StringDecoder.tg(1912870675);
        // 
        // textBox4
        // 
        this.textBox4.BackColor = Color.Black;
        this.textBox4.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.textBox4.ForeColor = Color.White;
        this.textBox4.Location = new Point(252, 194);
        this.textBox4.Name = StringDecoder.tg(1912870690);
        this.textBox4.Size = new Size(400, 34);
        this.textBox4.TabIndex = 7;
        // 
        // label8
        // 
        this.label8.AutoSize = true;
        this.label8.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.label8.ForeColor = Color.White;
        this.label8.Location = new Point(25, 260);
        this.label8.Name = StringDecoder.tg(1912870705);
        this.label8.Size = new Size(55, 27);
        this.label8.TabIndex = 8;
        this.label8.Text = StringDecoder.tg(1912870725);
        // 
        // comboBox2
        // 
        this.comboBox2.BackColor = Color.Black;
        this.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBox2.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.comboBox2.ForeColor = Color.White;
        this.comboBox2.FormattingEnabled = true;
        this.comboBox2.Location = new Point(252, 251);
        this.comboBox2.Name = StringDecoder.tg(1912870747);
        this.comboBox2.Size = new Size(296, 35);
        this.comboBox2.TabIndex = 9;
        // 
        // label9
        // 
        this.label9.AutoSize = true;
        this.label9.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.label9.ForeColor = Color.White;
        this.label9.Location = new Point(25, 315);
        this.label9.Name = StringDecoder.tg(1912870765);
        this.label9.Size = new Size(54, 27);
        this.label9.TabIndex = 10;
        this.label9.Text = StringDecoder.tg(1912870753);
        // 
        // comboBox1
        // 
        this.comboBox1.BackColor = Color.Black;
        this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBox1.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.comboBox1.ForeColor = Color.White;
        this.comboBox1.FormattingEnabled = true;
        this.comboBox1.Location = new Point(252, 306);
        this.comboBox1.Name = StringDecoder.tg(1912870775);
        this.comboBox1.Size = new Size(296, 35);
        this.comboBox1.TabIndex = 11;
        // 
        // label10
        // 
        this.label10.AutoSize = true;
        this.label10.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.label10.ForeColor = Color.White;
        this.label10.Location = new Point(25, 368);
        this.label10.Name = StringDecoder.tg(1912870537);
        this.label10.Size = new Size(121, 27);
        this.label10.TabIndex = 12;
        this.label10.Text = StringDecoder.tg(1912870553);
        // 
        // textBox3
        // 
        this.textBox3.BackColor = Color.Black;
        this.textBox3.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.textBox3.ForeColor = Color.White;
        this.textBox3.Location = new Point(252, 364);
        this.textBox3.Name = StringDecoder.tg(1912870571);
        this.textBox3.Size = new Size(400, 34);
        this.textBox3.TabIndex = 13;
        // 
        // label12
        // 
        this.label12.AutoSize = true;
        this.label12.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.label12.ForeColor = Color.White;
        this.label12.Location = new Point(25, 141);
        this.label12.Name = StringDecoder.tg(1912870585);
        this.label12.Size = new Size(54, 27);
        this.label12.TabIndex = 4;
        this.label12.Text = StringDecoder.tg(1912870602);
        // 
        // button3
        // 
        this.button3.FlatStyle = FlatStyle.Flat;
        this.button3.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.button3.ForeColor = Color.White;
        this.button3.Location = new Point(344, 444);
        this.button3.Name = StringDecoder.tg(1912881887);
        this.button3.Size = new Size(226, 51);
        this.button3.TabIndex = 15;
        this.button3.Text = StringDecoder.tg(1912870593);
        this.button3.UseVisualStyleBackColor = true;
        this.button3.Click += new EventHandler(this.button3_Click);
        // 
        // textBox1
        // 
        this.textBox1.BackColor = Color.Black;
        this.textBox1.Font = new Font(StringDecoder.tg(1912883020), 20F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.textBox1.ForeColor = Color.White;
        this.textBox1.Location = new Point(252, 138);
        this.textBox1.Name = StringDecoder.tg(1912870610);
        this.textBox1.Size = new Size(400, 34);
        this.textBox1.TabIndex = 5;
        // 
        // EntryForm
        // 
        this.AutoScaleDimensions = new SizeF(6F, 12F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.Black;
        this.ClientSize = new Size(686, 507);
        this.Controls.Add(this.label12);
        this.Controls.Add(this.textBox1);
        this.Controls.Add(this.label10);
        this.Controls.Add(this.textBox3);
        this.Controls.Add(this.label9);
        this.Controls.Add(this.comboBox1);
        this.Controls.Add(this.label8);
        this.Controls.Add(this.comboBox2);
        this.Controls.Add(this.label7);
        this.Controls.Add(this.textBox4);
        this.Controls.Add(this.label6);
        this.Controls.Add(this.comboBox3);
        this.Controls.Add(this.label5);
        this.Controls.Add(this.textBox2);
        this.Controls.Add(this.button2);
        this.Controls.Add(this.button3);
        this.Name = StringDecoder.tg(1912870629);
        this.Text = StringDecoder.tg(1912870629);
        this.Load += new EventHandler(this.br_Load);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}


/// <summary>
/// Small info window. Its label is built on load from a message-table text, AppState.Mode and
/// AppState.Session.AppName.
/// </summary>
public sealed class MessageForm : Form
{
    /// <summary>
    /// Public fields that callers can set. Neither is read by the code of this class.
    /// </summary>
    public string PrimaryText;
    public string SecondaryText;

    private IContainer components;
    private Label label1;
    private Button button1;


    /// <summary>
    /// Builds controls only; the visible text is filled in Fs_Load.
    /// </summary>
    public MessageForm()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The only action on the form; it closes without changing any state.
    /// </summary>
    private void button1_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Runs once per instance. The texts from InitializeComponent are replaced here, so changing
    /// them in the designer has no visible effect.
    /// </summary>
    private void Fs_Load(object sender, EventArgs e)
    {
        Text = AppState.Strings.GetString(10, 1);
        button1.Text = AppState.Strings.GetString(3, 3);
        // The first assignment is overwritten by the second, which appends a separator string and
        // the session's app name. For example, with table text T, mode M and app name A, the label
        // reads T, M, separator, A.
        label1.Text = AppState.Strings.GetString(10, 2) + AppState.Mode.ToString();
        label1.Text = label1.Text + StringDecoder.tg(1912870121) + AppState.Session.AppName;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// label1 has AutoSize left off and a fixed 793 by 264 size at 50 points, so long composed text
    /// must fit inside that box. button1 reuses the same designer name and text keys as EntryForm's
    /// button3 before Fs_Load replaces its caption.
    /// </summary>
    private void InitializeComponent()
    {
        this.label1 = new Label();
        this.button1 = new Button();
        this.SuspendLayout();
        // 
        // label1
        // 
        this.label1.Font = new Font(StringDecoder.tg(1912883020), 50F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.label1.ForeColor = Color.White;
        this.label1.Location = new Point(22, 18);
        this.label1.Name = StringDecoder.tg(1912870141);
        this.label1.Size = new Size(793, 264);
        this.label1.TabIndex = 0;
        this.label1.Text = StringDecoder.tg(1912870480);
        // 
        // button1
        // 
        this.button1.FlatStyle = FlatStyle.Flat;
        this.button1.Font = new Font(StringDecoder.tg(1912883020), 30F, FontStyle.Regular, GraphicsUnit.Point, 128);
        this.button1.ForeColor = Color.White;
        this.button1.Location = new Point(34, 304);
        this.button1.Name = StringDecoder.tg(1912881887);
        this.button1.Size = new Size(204, 71);
        this.button1.TabIndex = 1;
        this.button1.Text = StringDecoder.tg(1912870593);
        this.button1.UseVisualStyleBackColor = true;
        this.button1.Click += new EventHandler(this.button1_Click);
        // 
        // MessageForm
        // 
        this.AutoScaleDimensions = new SizeF(6F, 12F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.Black;
        this.ClientSize = new Size(827, 387);
        this.Controls.Add(this.button1);
        this.Controls.Add(this.label1);
        this.Name = StringDecoder.tg(1912870129);
        this.Text = StringDecoder.tg(1912869910);
        this.Load += new EventHandler(this.Fs_Load);
        this.ResumeLayout(false);
    }
}
