namespace Cn.Ixronor.Broadcast.Winform
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.listViewSrc = new System.Windows.Forms.ListView();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnFeedBack = new System.Windows.Forms.PictureBox();
            this.tabBottom = new System.Windows.Forms.TabControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.listArticle = new Cn.Ixronor.Broadcast.Core.TreeViewScroll();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.btnListen = new System.Windows.Forms.Button();
            this.btnCompare = new System.Windows.Forms.Button();
            this.txtBoxInput = new System.Windows.Forms.TextBox();
            this.wbResult = new System.Windows.Forms.WebBrowser();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.wbOriginal = new System.Windows.Forms.WebBrowser();
            this.txtBoxOriginal = new System.Windows.Forms.TextBox();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.listHotArticle = new Cn.Ixronor.Broadcast.Core.TreeViewScroll();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.player = new AxWMPLib.AxWindowsMediaPlayer();
            this.lblTime = new System.Windows.Forms.Label();
            this.btnAudio = new System.Windows.Forms.PictureBox();
            this.picSrc = new System.Windows.Forms.PictureBox();
            this.lblSrc = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pnlLeft.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnFeedBack)).BeginInit();
            this.tabBottom.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnAudio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSrc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.player)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlLeft
            // 
            this.pnlLeft.Controls.Add(this.label1);
            this.pnlLeft.Controls.Add(this.listViewSrc);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(130, 455);
            this.pnlLeft.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft YaHei", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(19, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 19);
            this.label1.TabIndex = 1;
            this.label1.Text = "选择收听内容";
            // 
            // listViewSrc
            // 
            this.listViewSrc.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.listViewSrc.BackgroundImage = global::Cn.Ixronor.Broadcast.Winform.Properties.Resources.leftbg1;
            this.listViewSrc.Font = new System.Drawing.Font("Microsoft YaHei", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.listViewSrc.GridLines = true;
            this.listViewSrc.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewSrc.Location = new System.Drawing.Point(10, 41);
            this.listViewSrc.MultiSelect = false;
            this.listViewSrc.Name = "listViewSrc";
            this.listViewSrc.Scrollable = false;
            this.listViewSrc.Size = new System.Drawing.Size(120, 390);
            this.listViewSrc.TabIndex = 0;
            this.listViewSrc.UseCompatibleStateImageBehavior = false;
            this.listViewSrc.View = System.Windows.Forms.View.List;
            this.listViewSrc.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewSrc_ItemSelectionChanged);
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.pnlBottom.Controls.Add(this.btnFeedBack);
            this.pnlBottom.Controls.Add(this.tabBottom);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(130, 97);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(568, 358);
            this.pnlBottom.TabIndex = 1;
            // 
            // btnFeedBack
            // 
            this.btnFeedBack.Image = global::Cn.Ixronor.Broadcast.Winform.Properties.Resources.feedback;
            this.btnFeedBack.Location = new System.Drawing.Point(484, 335);
            this.btnFeedBack.Name = "btnFeedBack";
            this.btnFeedBack.Size = new System.Drawing.Size(70, 20);
            this.btnFeedBack.TabIndex = 6;
            this.btnFeedBack.TabStop = false;
            this.btnFeedBack.Click += new System.EventHandler(this.btnFeedBack_Click);
            this.btnFeedBack.MouseHover += new System.EventHandler(this.picSrc_MouseHover);
            // 
            // tabBottom
            // 
            this.tabBottom.Controls.Add(this.tabPage3);
            this.tabBottom.Controls.Add(this.tabPage1);
            this.tabBottom.Controls.Add(this.tabPage2);
            this.tabBottom.Controls.Add(this.tabPage4);
            this.tabBottom.Font = new System.Drawing.Font("Microsoft YaHei", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.tabBottom.Location = new System.Drawing.Point(12, 4);
            this.tabBottom.Name = "tabBottom";
            this.tabBottom.SelectedIndex = 0;
            this.tabBottom.Size = new System.Drawing.Size(549, 330);
            this.tabBottom.TabIndex = 0;
            this.tabBottom.SelectedIndexChanged += new System.EventHandler(this.tabBottom_SelectedIndexChanged);
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.tabPage3.Controls.Add(this.listArticle);
            this.tabPage3.Font = new System.Drawing.Font("SimSun", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tabPage3.Location = new System.Drawing.Point(4, 29);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(541, 297);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "节目单";
            // 
            // listArticle
            // 
            this.listArticle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.listArticle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listArticle.Font = new System.Drawing.Font("Microsoft YaHei", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.listArticle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.listArticle.Indent = 5;
            this.listArticle.Location = new System.Drawing.Point(3, 3);
            this.listArticle.Margin = new System.Windows.Forms.Padding(0);
            this.listArticle.Name = "listArticle";
            this.listArticle.ShowLines = false;
            this.listArticle.Size = new System.Drawing.Size(540, 291);
            this.listArticle.TabIndex = 0;
            this.listArticle.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.listArticle_BeforeSelect);
            this.listArticle.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.listArticle_AfterSelect);
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.tabPage1.Controls.Add(this.btnListen);
            this.tabPage1.Controls.Add(this.btnCompare);
            this.tabPage1.Controls.Add(this.txtBoxInput);
            this.tabPage1.Controls.Add(this.wbResult);
            this.tabPage1.Font = new System.Drawing.Font("SimSun", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tabPage1.Location = new System.Drawing.Point(4, 29);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(541, 297);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = " 听写";
            // 
            // btnListen
            // 
            this.btnListen.Font = new System.Drawing.Font("Microsoft YaHei", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnListen.Location = new System.Drawing.Point(456, 266);
            this.btnListen.Name = "btnListen";
            this.btnListen.Size = new System.Drawing.Size(75, 25);
            this.btnListen.TabIndex = 4;
            this.btnListen.Text = "返回听写";
            this.btnListen.UseVisualStyleBackColor = true;
            this.btnListen.Click += new System.EventHandler(this.btnListen_Click);
            // 
            // btnCompare
            // 
            this.btnCompare.Font = new System.Drawing.Font("Microsoft YaHei", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnCompare.Location = new System.Drawing.Point(456, 266);
            this.btnCompare.Name = "btnCompare";
            this.btnCompare.Size = new System.Drawing.Size(80, 25);
            this.btnCompare.TabIndex = 3;
            this.btnCompare.Text = "提交对比";
            this.btnCompare.UseVisualStyleBackColor = true;
            this.btnCompare.Click += new System.EventHandler(this.btnCompare_Click);
            // 
            // txtBoxInput
            // 
            this.txtBoxInput.BackColor = System.Drawing.SystemColors.Window;
            this.txtBoxInput.Font = new System.Drawing.Font("Microsoft YaHei", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtBoxInput.Location = new System.Drawing.Point(0, 0);
            this.txtBoxInput.Multiline = true;
            this.txtBoxInput.Name = "txtBoxInput";
            this.txtBoxInput.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtBoxInput.Size = new System.Drawing.Size(540, 260);
            this.txtBoxInput.TabIndex = 1;
            // 
            // wbResult
            // 
            this.wbResult.Location = new System.Drawing.Point(0, 0);
            this.wbResult.MinimumSize = new System.Drawing.Size(20, 22);
            this.wbResult.Name = "wbResult";
            this.wbResult.Size = new System.Drawing.Size(540, 260);
            this.wbResult.TabIndex = 2;
            this.wbResult.WebBrowserShortcutsEnabled = false;
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.tabPage2.Controls.Add(this.wbOriginal);
            this.tabPage2.Controls.Add(this.txtBoxOriginal);
            this.tabPage2.Font = new System.Drawing.Font("SimSun", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tabPage2.Location = new System.Drawing.Point(4, 29);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(541, 297);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "查看原文";
            // 
            // wbOriginal
            // 
            this.wbOriginal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbOriginal.Location = new System.Drawing.Point(3, 3);
            this.wbOriginal.MinimumSize = new System.Drawing.Size(20, 22);
            this.wbOriginal.Name = "wbOriginal";
            this.wbOriginal.Size = new System.Drawing.Size(540, 291);
            this.wbOriginal.TabIndex = 1;
            this.wbOriginal.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.wbOriginal_DocumentCompleted);
            // 
            // txtBoxOriginal
            // 
            this.txtBoxOriginal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.txtBoxOriginal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtBoxOriginal.Font = new System.Drawing.Font("Microsoft YaHei", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtBoxOriginal.Location = new System.Drawing.Point(3, 3);
            this.txtBoxOriginal.Multiline = true;
            this.txtBoxOriginal.Name = "txtBoxOriginal";
            this.txtBoxOriginal.ReadOnly = true;
            this.txtBoxOriginal.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtBoxOriginal.Size = new System.Drawing.Size(540, 291);
            this.txtBoxOriginal.TabIndex = 0;
            // 
            // tabPage4
            // 
            this.tabPage4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.tabPage4.Controls.Add(this.listHotArticle);
            this.tabPage4.Font = new System.Drawing.Font("SimSun", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tabPage4.Location = new System.Drawing.Point(4, 29);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(541, 297);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "热门推荐";
            // 
            // listHotArticle
            // 
            this.listHotArticle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.listHotArticle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listHotArticle.Font = new System.Drawing.Font("Microsoft YaHei", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.listHotArticle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.listHotArticle.Indent = 5;
            this.listHotArticle.Location = new System.Drawing.Point(3, 3);
            this.listHotArticle.Name = "listHotArticle";
            this.listHotArticle.ShowLines = false;
            this.listHotArticle.Size = new System.Drawing.Size(540, 291);
            this.listHotArticle.TabIndex = 0;
            this.listHotArticle.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.listHotArticle_BeforeSelect);
            this.listHotArticle.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.listHotArticle_AfterSelect);
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.pnlTop.Controls.Add(this.lblTime);
            this.pnlTop.Controls.Add(this.btnAudio);
            this.pnlTop.Controls.Add(this.picSrc);
            this.pnlTop.Controls.Add(this.lblSrc);
            this.pnlTop.Controls.Add(this.player);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTop.Location = new System.Drawing.Point(130, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(568, 97);
            this.pnlTop.TabIndex = 2;
            // 
            // player
            // 
            this.player.Enabled = true;
            this.player.Location = new System.Drawing.Point(12, 13);
            this.player.Name = "player";
            this.player.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("player.OcxState")));
            this.player.Size = new System.Drawing.Size(545, 45);
            this.player.TabIndex = 3;
            this.player.CurrentItemChange += new AxWMPLib._WMPOCXEvents_CurrentItemChangeEventHandler(this.player_CurrentItemChange);
            // 
            // lblTime
            // 
            this.lblTime.AutoSize = true;
            this.lblTime.BackColor = System.Drawing.Color.White;
            this.lblTime.Image = global::Cn.Ixronor.Broadcast.Winform.Properties.Resources.tm;
            string timeString = "00:00/00:00";
            System.Drawing.Font font = new System.Drawing.Font("SimSun", 9, System.Drawing.FontStyle.Regular);
            System.Drawing.Graphics g = this.CreateGraphics();
            g.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            System.Drawing.SizeF f = g.MeasureString(timeString, font);
            g.Dispose();
            font.Dispose();
            this.lblTime.Location = new System.Drawing.Point(this.player.Location.X + this.player.Width - 10 - f.ToSize().Width, 35);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(0, 13);
            this.lblTime.TabIndex = 9;
            // 
            // btnAudio
            // 
            this.btnAudio.BackgroundImage = global::Cn.Ixronor.Broadcast.Winform.Properties.Resources.a4;
            this.btnAudio.Location = new System.Drawing.Point(12, 75);
            this.btnAudio.Name = "btnAudio";
            this.btnAudio.Size = new System.Drawing.Size(78, 25);
            this.btnAudio.TabIndex = 8;
            this.btnAudio.TabStop = false;
            this.btnAudio.Click += new System.EventHandler(this.btnAudio_Click);
            this.btnAudio.MouseLeave += new System.EventHandler(this.btnAudio_MouseLeave);
            this.btnAudio.MouseHover += new System.EventHandler(this.btnAudio_MouseHover);
            // 
            // picSrc
            // 
            this.picSrc.Location = new System.Drawing.Point(439, 75);
            this.picSrc.Name = "picSrc";
            this.picSrc.Size = new System.Drawing.Size(118, 22);
            this.picSrc.TabIndex = 5;
            this.picSrc.TabStop = false;
            this.picSrc.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picSrc_MouseDown);
            this.picSrc.MouseHover += new System.EventHandler(this.picSrc_MouseHover);
            // 
            // lblSrc
            // 
            this.lblSrc.AutoSize = true;
            this.lblSrc.Font = new System.Drawing.Font("Microsoft YaHei", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblSrc.Location = new System.Drawing.Point(367, 77);
            this.lblSrc.Name = "lblSrc";
            this.lblSrc.Size = new System.Drawing.Size(69, 19);
            this.lblSrc.TabIndex = 4;
            this.lblSrc.Text = "内容来源:";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.ClientSize = new System.Drawing.Size(698, 455);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlLeft);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "必应电台";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.pnlLeft.ResumeLayout(false);
            this.pnlLeft.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnFeedBack)).EndInit();
            this.tabBottom.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnAudio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSrc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.player)).EndInit();
            this.ResumeLayout(false);

            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
        }

        #endregion

        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.ListView listViewSrc;
        AxWMPLib.AxWindowsMediaPlayer player;
        private System.Windows.Forms.PictureBox picSrc;
        private System.Windows.Forms.Label lblSrc;
        private System.Windows.Forms.TabControl tabBottom;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.PictureBox btnAudio;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TextBox txtBoxInput;
        private System.Windows.Forms.TextBox txtBoxOriginal;
        private System.Windows.Forms.WebBrowser wbResult;
        private System.Windows.Forms.Button btnListen;
        private System.Windows.Forms.Button btnCompare;
        private System.Windows.Forms.Label label1;
        private Core.TreeViewScroll listArticle;
        private Core.TreeViewScroll listHotArticle;
        private System.Windows.Forms.Label lblTime;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.WebBrowser wbOriginal;
        private System.Windows.Forms.PictureBox btnFeedBack;
    }
}
