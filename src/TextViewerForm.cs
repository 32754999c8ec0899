/*
 * A small form that shows BodyText in a multiline box, with a button that closes it. On load, the
 * title and button caption are read from AppState group 4, with decoded strings passed as
 * defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


    public sealed class TextViewerForm : Form
    {
        private System.ComponentModel.IContainer components;

        public string BodyText;
        

        /// <summary>デフォルト</summary>
        public TextViewerForm()
        {
            InitializeComponent();
        }
        

        /// <summary>
        /// 閉じるだけ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }
        

        /// <summary>
        /// フォームが開いた時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextViewerForm_Load(object sender, EventArgs e)
        {
            // BodyText is copied once when the form loads, so it must be set before the form is
            // shown. Later changes won't appear.
            this.textBoxDetail.Text = BodyText;
            this.Text = AppState.GetTextOrDefault(4, 1, StringDecoder.Decode(1912881592));
            this.buttonClose.Text = AppState.GetTextOrDefault(4, 2, StringDecoder.Decode(1912882358));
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
        

    
        private TextBox textBoxDetail;
        private Button buttonClose;

        private void InitializeComponent()
        {
            this.textBoxDetail = new TextBox();
            this.buttonClose = new Button();
            this.SuspendLayout();
            // 
            // textBoxDetail
            // 
            this.textBoxDetail.BackColor = System.Drawing.Color.Black;
            this.textBoxDetail.ForeColor = System.Drawing.Color.White;
            this.textBoxDetail.Location = new System.Drawing.Point(12, 41);
            this.textBoxDetail.Multiline = true;
            this.textBoxDetail.Name = StringDecoder.Decode(1912881615);
            this.textBoxDetail.Size = new System.Drawing.Size(452, 366);
            this.textBoxDetail.TabIndex = 0;
            // 
            // buttonClose
            // 
            this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonClose.ForeColor = System.Drawing.Color.White;
            this.buttonClose.Location = new System.Drawing.Point(389, 12);
            this.buttonClose.Name = StringDecoder.Decode(1912881887);
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = StringDecoder.Decode(1912882358);
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // TextViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(490, 419);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.textBoxDetail);
            this.Name = StringDecoder.Decode(1912881601);
            this.Text = StringDecoder.Decode(1912881601);
            this.Load += new System.EventHandler(this.TextViewerForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
