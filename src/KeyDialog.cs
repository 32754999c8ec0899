/*
 * A full-screen dialog where the user enters a code. The check button needs at least 3 characters
 * and then enables timerAuth. The tick turns the timer off and calls TryValidate, which cleans the
 * input and asks ActivationService to decode it, check its prefix and extract a numeric code. On
 * success the dialog closes with OK and the raw text is stored in AppState.Session. Captions come
 * from AppState.Strings group 3 when the form loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;



	/// <summary>
	/// パスワード入力フォーム
	/// </summary>
	public sealed class KeyDialog : Form
	{
		public string Key = string.Empty;
        public string Code = string.Empty;


        /// <summary>
        /// Counts failed checks of a code that decoded but was rejected, for this dialog instance
        /// only.
        /// </summary>
        int attemptCount = 0;			//パスワード入力回数
        public bool IsTextChanged = false;


		private IContainer components = null;


        /// <summary>デフォルト</summary>
        public KeyDialog()
		{
			InitializeComponent();
		}
		


		/// <summary>
		/// フォームを開いた時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void KeyDialog_Load(object sender, EventArgs e)
        {
            labelCaption.Text = AppState.Strings.GetString(3, 1);
            buttonCheck.Text = AppState.Strings.GetString(3, 2);
            buttonCancel.Text = AppState.Strings.GetString(3, 3);
            buttonPaste.Text = AppState.Strings.GetString(3, 4);
            buttonDebug.Text = AppState.Strings.GetString(3, 5);
            // This clears any earlier decoded code, so a failed or cancelled dialog leaves it
            // empty.
            AppState.License.DecodedCode = string.Empty;

            this.AccessibleName = this.Text;

        }


		public bool IsLocked()
		{
			return false;

        }


        /// <summary>
        /// One character sequence is removed from the input and the ends are trimmed, and the
        /// cleaned text is kept in Code. A code that doesn't decode returns false without raising
        /// the counter.
        /// </summary>
        public bool TryValidate(string input)
        {
            ActivationService service = new ActivationService();
            input = input.Replace(StringDecoder.Decode(1912891563), string.Empty);
            input = input.Trim();

            Code = input;


            if (service.DecodeCode(Code) == string.Empty)
            {
                return false;
            }


            //復号化成功した場合
            if (service.HasValidPrefix())
            {
                // A code counts as accepted only when both the prefix check passes and a non-empty
                // numeric code is extracted.
                AppState.License.DecodedCode = service.ExtractNumericCode();
                if (AppState.License.DecodedCode != string.Empty)
                {
                    return true;
                }
            }

            //パスワード入力回数を増やす
            if (attemptCount > 5)
            {
                //もうだめぽ
                MessageBox.Show(AppState.Strings.GetString(3, 6));
                return true;
            }
            // The counter rises only for codes that decoded but were not accepted.
            attemptCount++;
            return false;

        }
		/// <summary>
		/// チェックボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonCheck_Click(object sender, EventArgs e)
		{
			//必ずパスワードは？文字以上なはず

			if (textBoxPassword.Text.Length < 3)
			{
				// Text shorter than 3 characters stops here and the timer is never started.
				MessageBox.Show(AppState.Strings.GetString(3, 7));
				return;
			}
			// Validation runs on the next timer tick rather than inside the click handler.
			timerAuth.Enabled = true;
		}
		
		
		
				
		/// <summary>
		/// クリップボードからの貼り付けボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonPaste_Click(object sender, EventArgs e)
		{

			// The pasted text replaces the box contents rather than adding to them.
			textBoxPassword.Text = Clipboard.GetText();
		}
		


		/// <summary>
		/// もうやんぴボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}
		

		/// <summary>
		/// フォームのサイズ調整
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void KeyDialog_Resize(object sender, EventArgs e)
		{
			//この画面様に最適なサイズにするよ～

			int margin = this.Width / 20;

			// A margin of one twentieth of the form width is left on each side. For a width of 863
			// the margin is 43 and the box is 777 wide.
			textBoxPassword.Left = margin;
			textBoxPassword.Width = this.Width - (margin * 2);


		}
		
		
		/// <summary>
		/// 問題ないぜボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonDebug_Click(object sender, EventArgs e)
		{
			// This button is created hidden and, if shown, closes the dialog with OK without
			// validating.
			this.DialogResult = DialogResult.OK;
			
		}
		



		/// <summary>
		/// パスワードが書き換わった、つまり入力した時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void textBoxPassword_TextChanged(object sender, EventArgs e)
		{
			IsTextChanged = true;
		}
		
		
		/// <summary>
		/// パスワードチェックタイマー
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void timerAuth_Tick(object sender, EventArgs e)
        {
            // The timer is disabled first so each click leads to one check.
            timerAuth.Enabled = false;


            //パスワードの復号化
            if (TryValidate(textBoxPassword.Text))
            {
                // The session gets the raw box text, not the cleaned Code.
                DialogResult = DialogResult.OK; AppState.Session.SerialKey = textBoxPassword.Text; ; return;
            }

            MessageBox.Show(AppState.Strings.GetString(3, 8));

        }
		

		
		/// <summary>
		/// Visual Studio によって生成されたコード
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		
		
		
		//注意: 以下のプロシージャは Windows フォーム デザイナで必要です。
		//変更するには、Windows フォーム デザイナを場かってください。
		//コード エディタは使用しないでください。
        private Label labelCaption;
        private TextBox textBoxPassword;
        private Button buttonCheck;
        private Button buttonCancel;
        private Button buttonPaste;
        private Button buttonDebug;
		private System.Windows.Forms.Timer timerAuth;


		/// <summary>
		/// All captions and fonts set here come from decoded strings. KeyDialog_Load then replaces
		/// the label and button texts.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.labelCaption = new Label();
			this.textBoxPassword = new TextBox();
			this.buttonCheck = new Button();
			this.buttonCancel = new Button();
			this.buttonPaste = new Button();
			this.buttonDebug = new Button();
            this.timerAuth = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // labelCaption
            // 
            labelCaption.Font = new Font(StringDecoder.Decode(1912883020), 50F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(128)));
            labelCaption.ForeColor = System.Drawing.Color.White;
            labelCaption.Location = new System.Drawing.Point(14, 9);
            labelCaption.Name = StringDecoder.Decode(1912870166);
            labelCaption.Size = new System.Drawing.Size(837, 222);
            labelCaption.TabIndex = 0;
            labelCaption.Text = StringDecoder.Decode(1912870185);
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.BackColor = System.Drawing.Color.Black;
            this.textBoxPassword.Font = new System.Drawing.Font(StringDecoder.Decode(1912883020), 60F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBoxPassword.ForeColor = System.Drawing.Color.White;
            this.textBoxPassword.Location = new System.Drawing.Point(12, 263);
            this.textBoxPassword.Name = StringDecoder.Decode(1912870208);
            this.textBoxPassword.Size = new System.Drawing.Size(825, 87);
            this.textBoxPassword.TabIndex = 1;
            this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPassword_TextChanged);
            // 
            // buttonCheck
            // 
            this.buttonCheck.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCheck.Font = new System.Drawing.Font(StringDecoder.Decode(1912883020), 50F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.buttonCheck.ForeColor = System.Drawing.Color.White;
            this.buttonCheck.Location = new System.Drawing.Point(12, 368);
            this.buttonCheck.Name = StringDecoder.Decode(1912883053);
            this.buttonCheck.Size = new System.Drawing.Size(390, 77);
            this.buttonCheck.TabIndex = 2;
            this.buttonCheck.Text = StringDecoder.Decode(1912870225);
            this.buttonCheck.UseVisualStyleBackColor = true;
            this.buttonCheck.Click += new System.EventHandler(this.buttonCheck_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Font = new System.Drawing.Font(StringDecoder.Decode(1912883020), 50F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.buttonCancel.ForeColor = System.Drawing.Color.White;
            this.buttonCancel.Location = new System.Drawing.Point(446, 368);
            this.buttonCancel.Name = StringDecoder.Decode(1912881887);
            this.buttonCancel.Size = new System.Drawing.Size(391, 77);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = StringDecoder.Decode(1912870593);
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonPaste
            // 
            this.buttonPaste.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonPaste.Font = new System.Drawing.Font(StringDecoder.Decode(1912883020), 50F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.buttonPaste.ForeColor = System.Drawing.Color.White;
            this.buttonPaste.Location = new System.Drawing.Point(12, 451);
            this.buttonPaste.Name = StringDecoder.Decode(1912870244);
            this.buttonPaste.Size = new System.Drawing.Size(753, 77);
            this.buttonPaste.TabIndex = 3;
            this.buttonPaste.Text = StringDecoder.Decode(1912870265);
            this.buttonPaste.UseVisualStyleBackColor = true;
            this.buttonPaste.Click += new System.EventHandler(this.buttonPaste_Click);
            // 
            // buttonDebug
            // 
            this.buttonDebug.Font = new System.Drawing.Font(StringDecoder.Decode(1912883020), 50F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.buttonDebug.Location = new System.Drawing.Point(12, 534);
            this.buttonDebug.Name = StringDecoder.Decode(1912870038);
            this.buttonDebug.Size = new System.Drawing.Size(355, 77);
            this.buttonDebug.TabIndex = 4;
            this.buttonDebug.Text = StringDecoder.Decode(1912870056);
            this.buttonDebug.UseVisualStyleBackColor = true;
            this.buttonDebug.Visible = false;
            this.buttonDebug.Click += new System.EventHandler(this.buttonDebug_Click);
            // 
            // timerAuth
            // 
            this.timerAuth.Tick += new System.EventHandler(this.timerAuth_Tick);
            // 
            // KeyDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(863, 623);
            this.Controls.Add(this.labelCaption);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonDebug);
            this.Controls.Add(this.buttonPaste);
            this.Controls.Add(this.buttonCheck);
            this.Controls.Add(this.buttonCancel);
            this.Name = StringDecoder.Decode(1912870075);
            this.Text = StringDecoder.Decode(1912870110);
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.KeyDialog_Load);
            this.Resize += new System.EventHandler(this.KeyDialog_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		
	
	}
