namespace WordChallenge
{
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using WordChallenge.CommonUtility;

    partial class WordChallengeDlg
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// The dialog is one borderless window holding the page, which draws its own title bar.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.iconPath = Path.Combine(IOUtility.ExeDir, "WordChallenge.ico");
            this.templatePath = Path.Combine(IOUtility.ExeDir, "html", "WordChallenge.html");
            ExtendedWebBrowser browser = new ExtendedWebBrowser();
            this.wbMain = browser;
            this.SuspendLayout();
            // 
            // wbMain
            // 
            this.wbMain.Dock = DockStyle.Fill;
            this.wbMain.Location = new Point(0, 0);
            this.wbMain.MinimumSize = new Size(20, 20);
            this.wbMain.Name = "wbMain";
            this.wbMain.ObjectForScripting = this;
            this.wbMain.IsWebBrowserContextMenuEnabled = false;
            this.wbMain.AllowWebBrowserDrop = false;
            this.wbMain.WebBrowserShortcutsEnabled = false;
            this.wbMain.ScrollBarsEnabled = false;
            this.wbMain.TabIndex = 0;
            this.wbMain.PreviewKeyDown += new PreviewKeyDownEventHandler(this.WordChallengeDlg_PreviewKeyDown);
            this.wbMain.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.OnDocumentCompleted);
            browser.NewWindow3 += new NewWindow3EventHandler(this.OnNewWindow3);
            // 
            // WordChallengeDlg
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(760, 560);
            this.Controls.Add(this.wbMain);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.Icon = new Icon(this.iconPath);
            this.Name = "WordChallengeDlg";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "我爱说英语";
            this.ResumeLayout(false);

            this.wbMain.Navigate(this.templatePath);
        }

        #endregion
    }
}
