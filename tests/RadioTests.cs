/*
 * Drives the radio form, MainForm, on the UI thread through the Ui helper and checks its work
 * against the stub server. It covers channel and article lists, the player's playlist and
 * controls, dictation comparison, the hot-article tab, saving audio, opening pages in the browser,
 * and usage counting. Each test gets a new form that has already started the first article.
 * Private controls are reached by field name and handlers are called by name. RadioRulesTests
 * checks the XML parsers, the full-width to half-width converter and the Merger diff without any
 * form.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AxWMPLib;
using Cn.Ixronor.Broadcast.Core;
using Cn.Ixronor.Broadcast.Winform;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The radio's jobs, through MainForm as the program starts it, against the stand-ins.
    /// </summary>
    public class RadioTests : IDisposable
    {
        /// <summary>
        /// Created and shown on the UI thread by the constructor; reads and clicks go through
        /// Ui.Run, Ui.Call and Ui.Click.
        /// </summary>
        private readonly MainForm _form;

        public RadioTests()
        {
            var server = Stubs.Server;
            _form = Ui.Run(() =>
            {
                var form = new MainForm();
                form.Show();
                return form;
            });
            // Waits for the first article's text, so every test starts after the first channel has
            // loaded and its first article is playing.
            Stubs.WaitFor(() => Text("txtBoxOriginal").StartsWith("The city opened"), "the first article to play");
        }

        public void Dispose()
        {
            Ui.Run(() =>
            {
                // Emptying the dictation box first keeps Close from raising the lost-input prompt,
                // which would otherwise wait for an answer.
                Get<TextBox>("txtBoxInput").Text = "";
                _form.Close();
            });
        }

        /// <summary>
        /// Reads a private field of the form by name through Ui.Field.
        /// </summary>
        private T Get<T>(string name)
        {
            return Ui.Field<T>(_form, name);
        }

        private string Text(string control)
        {
            return Ui.Run(() => Get<Control>(control).Text);
        }

        private AxWindowsMediaPlayer Player
        {
            get { return Get<AxWindowsMediaPlayer>("player"); }
        }

        private string Playing
        {
            // Source URL of the item the player currently has loaded.
            get { return Ui.Run(() => Player.currentMedia.sourceURL); }
        }

        private string[] Nodes(string tree)
        {
            return Ui.Run(() => Get<TreeView>(tree).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
        }

        private void Key(Keys keys)
        {
            // Calls the form's KeyDown handler directly with the key combination, without going
            // through focus or message routing.
            Ui.Run(() => _form.MainForm_KeyDown(_form, new KeyEventArgs(keys)));
        }

        private static bool Counted(string type, string value = null)
        {
            // Matches a count request by its type parameter, bounded by & on both sides. When a
            // value is given, the query must also end with &value= and that value. For example,
            // Counted("1006", "City+opens+new+library") needs a query ending in that encoded
            // title.
            return Stubs.Server.Received.Any(r => r.Host == "radio.example" && r.PathAndQuery.Contains("/count?") && r.PathAndQuery.Contains("&type=" + type + "&")
                && (value == null || r.PathAndQuery.EndsWith("&value=" + value)));
        }

        [Fact]
        public void StartListsTheChannelsSelectsTheFirstAndLoadsItsArticles()
        {
            // Four channels in the server's order, with the first selected. The fourth has no
            // articles; it is used later for the empty-channel message.
            Assert.Equal(new[] { "英语新闻", "慢速英语", "科技播客", "暂无节目" }, Ui.Run(() => Get<ListView>("listViewSrc").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray()));
            Assert.True(Ui.Run(() => Get<ListView>("listViewSrc").Items[0].Selected));
            Assert.Equal(new[] { "City opens new library", "Rain expected this weekend", "Market closes higher" }, Nodes("listArticle"));
            // Every article of the channel is queued, and playback starts with the first.
            Assert.Equal(3, Ui.Run(() => Player.currentPlaylist.count));
            Assert.Equal("http://radio.example/audio/101.mp3", Playing);
            Assert.Equal("http://radio.example/logo/1.png", Ui.Run(() => Get<PictureBox>("picSrc").ImageLocation));
        }

        [Fact]
        public void AnotherChannelReplacesTheArticlesAndAnEmptyOneSaysSo()
        {
            Ui.Run(() => Get<ListView>("listViewSrc").Items[1].Selected = true);
            Stubs.WaitFor(() => Nodes("listArticle").Length == 2, "the second channel's articles");
            Assert.Equal(new[] { "Learning a new language", "A walk in the park" }, Nodes("listArticle"));
            Stubs.WaitFor(() => Playing == "http://radio.example/audio/201.mp3", "its first article");
            Assert.Equal(2, Ui.Run(() => Player.currentPlaylist.count));

            // Ui.Post does not wait here: selecting the empty channel raises a message box, and
            // AnswerMessage returns that box's text after answering it with OK.
            Ui.Post(() => Get<ListView>("listViewSrc").Items[3].Selected = true);
            Assert.Equal("该频道下没有文章，请选择其它频道！", Ui.AnswerMessage(DialogResult.OK));
            // The previous channel's two articles stay listed after the refusal.
            Assert.Equal(2, Nodes("listArticle").Length);
        }

        [Fact]
        public void ClicksButtonsAndKeysSwitchThePlayerAndTheTextFollows()
        {
            // Clicks the second article node, at index 1.
            Ui.Click(Get<TreeView>("listArticle"), 1);
            Stubs.WaitFor(() => Text("txtBoxOriginal").StartsWith("Heavy rain"), "the clicked article's text");
            Assert.Equal("http://radio.example/audio/102.mp3", Playing);
            // The playing node shows the articleON image and the others articleOFF.
            Assert.Equal("articleON", Ui.Run(() => Get<TreeView>("listArticle").Nodes[1].ImageKey));
            Assert.Equal("articleOFF", Ui.Run(() => Get<TreeView>("listArticle").Nodes[0].ImageKey));
            // The time label ends with the clip's duration, 05:00 here.
            Stubs.WaitFor(() => Text("lblTime").EndsWith("/05:00"), "position/duration in the label");

            Ui.Call(_form, "btnNext_Click", _form, EventArgs.Empty);
            Stubs.WaitFor(() => Text("txtBoxOriginal").StartsWith("Stocks closed"), "next article");
            // From the third and last article, next wraps to the first; previous from the first
            // then wraps to the last.
            Ui.Call(_form, "btnNext_Click", _form, EventArgs.Empty);
            Stubs.WaitFor(() => Playing.EndsWith("101.mp3"), "next wraps to the first");
            Ui.Call(_form, "btnPre_Click", _form, EventArgs.Empty);
            Stubs.WaitFor(() => Playing.EndsWith("103.mp3"), "previous wraps to the last");

            // Ctrl+R steps back from 103 to 102, whose text starts with Heavy rain; Ctrl+N then
            // steps forward to 103 again.
            Key(Keys.Control | Keys.R);
            Stubs.WaitFor(() => Text("txtBoxOriginal").StartsWith("Heavy rain"), "Ctrl+R previous");
            Key(Keys.Control | Keys.N);
            Stubs.WaitFor(() => Playing.EndsWith("103.mp3"), "Ctrl+N next");

            // Ctrl+P pauses, so play becomes available. Ctrl+Right and Ctrl+Left then seek five
            // seconds each way, checked to three decimals from the paused position.
            Key(Keys.Control | Keys.P);
            Assert.True(Ui.Run(() => Player.Ctlcontrols.isAvailable["play"]));
            double paused = Ui.Run(() => Player.Ctlcontrols.currentPosition);
            Key(Keys.Control | Keys.Right);
            Assert.Equal(paused + 5, Ui.Run(() => Player.Ctlcontrols.currentPosition), 3);
            Key(Keys.Control | Keys.Left);
            Assert.Equal(paused, Ui.Run(() => Player.Ctlcontrols.currentPosition), 3);
            // With focus on the channel list, Space must still toggle playback back on, which
            // makes pause available.
            Ui.Run(() => _form.ActiveControl = Get<Control>("listViewSrc"));
            Key(Keys.Space);
            Assert.True(Ui.Run(() => Player.Ctlcontrols.isAvailable["pause"]));
            // Ctrl+S stops the player, after which the position string is empty.
            Key(Keys.Control | Keys.S);
            Assert.Equal("", Ui.Run(() => Player.Ctlcontrols.currentPositionString));
        }

        [Fact]
        public void DictationIsComparedAndTheButtonsSwap()
        {
            Ui.Run(() => Get<TabControl>("tabBottom").SelectedIndex = 1);
            // Comparing with an empty dictation box shows a message box, so the click is posted
            // and the message answered.
            Ui.Post(() => Ui.Call(_form, "btnCompare_Click", _form, EventArgs.Empty));
            Assert.Equal("请在听写区内输入内容!", Ui.AnswerMessage(DialogResult.OK));

            Ui.Run(() => Get<TextBox>("txtBoxInput").Text = "The city opened a new library on Monday");
            Ui.Call(_form, "btnCompare_Click", _form, EventArgs.Empty);
            // After a comparison the result view replaces the input box, the listen button
            // replaces compare, and playback pauses.
            Assert.True(Ui.Run(() => Get<Control>("wbResult").Visible && !Get<Control>("txtBoxInput").Visible));
            Assert.True(Ui.Run(() => Get<Control>("btnListen").Visible && !Get<Control>("btnCompare").Visible));
            Assert.True(Ui.Run(() => Player.Ctlcontrols.isAvailable["play"]));
            // A comparison also sends a count request of type 1004.
            Stubs.WaitFor(() => Counted("1004"), "the compare counter");

            // Listening again restores the input view and the compare button, and resumes
            // playback.
            Ui.Call(_form, "btnListen_Click", _form, EventArgs.Empty);
            Assert.True(Ui.Run(() => !Get<Control>("wbResult").Visible && Get<Control>("txtBoxInput").Visible && Get<Control>("btnCompare").Visible));
            Assert.True(Ui.Run(() => Player.Ctlcontrols.isAvailable["pause"]));

            // With the original text cleared, comparing shows a different message.
            Ui.Run(() => Get<TextBox>("txtBoxOriginal").Text = "");
            Ui.Post(() => Ui.Call(_form, "btnCompare_Click", _form, EventArgs.Empty));
            Assert.Equal("原文内容为空!", Ui.AnswerMessage(DialogResult.OK));
        }

        [Fact]
        public void TheHotTabListsAndPlaysTheHotArticlesAndOpensTheirPage()
        {
            // Selecting the fourth tab loads the hot-article list.
            Ui.Run(() => Get<TabControl>("tabBottom").SelectedIndex = 3);
            Stubs.WaitFor(() => Nodes("listHotArticle").Length == 2, "the hot list");
            Assert.Equal(new[] { "Top story: space mission launches", "Tips for better sleep" }, Nodes("listHotArticle"));

            Ui.Click(Get<TreeView>("listHotArticle"), 1);
            Stubs.WaitFor(() => Text("txtBoxOriginal").StartsWith("Go to bed"), "the hot article's text");
            Assert.Equal("http://radio.example/audio/902.mp3", Playing);
            // Clicking a hot article replaces the playlist with the hot articles, two here, and
            // plays the clicked one.
            Assert.Equal(2, Ui.Run(() => Player.currentPlaylist.count));

            // Each hot node keeps a PictureBox in Tag; clicking it opens the article's page in the
            // browser.
            PictureBox icon = Ui.Run(() => (PictureBox)Get<TreeView>("listHotArticle").Nodes[1].Tag);
            Assert.True(Ui.Run(() => icon.Visible));
            Ui.Call(_form, "PCTxt_Click", icon, EventArgs.Empty);
            // BrowserUrls reads the file named by IEXPLORE_LOG, where the browser program on PATH
            // records the URLs it receives.
            Stubs.WaitFor(() => Stubs.BrowserUrls().Contains("http://radio.example/article/902"), "the original page in the browser");
        }

        [Fact]
        public void TheAudioButtonSavesTheCurrentClip()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mp3");
            Ui.Post(() => Ui.Call(_form, "btnAudio_Click", _form, EventArgs.Empty));
            // The save dialog is answered with the temp path; the name it suggests must be the
            // playing clip's file name.
            Assert.Equal("101.mp3", Ui.SaveAs(path));
            // The save is followed by a count request of type 1002.
            Stubs.WaitFor(() => File.Exists(path) && Counted("1002"), "the saved clip");
            // The saved file must match the clip in the stub server's data folder byte for byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(StubServices.StubServer.DataFolder, "audio", "101.mp3")), File.ReadAllBytes(path));
        }

        [Fact]
        public void SearchFeedbackAndLogoOpenTheBrowser()
        {
            // The first article node's Tag holds a PictureBox. Clicking it searches cn.bing.com
            // for that article's keyword, public library here.
            PictureBox search = Ui.Run(() => (PictureBox)Get<TreeView>("listArticle").Nodes[0].Tag);
            Ui.Call(_form, "PC_Click", search, EventArgs.Empty);
            Ui.Call(_form, "btnFeedBack_Click", _form, EventArgs.Empty);
            // A left mouse-down on the channel logo opens the channel's site.
            Ui.Call(_form, "picSrc_MouseDown", _form, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            Stubs.WaitFor(() => Stubs.BrowserUrls().Contains("http://cn.bing.com/search?q=public+library&intlF=&FORM=BDCN19"), "the keyword search");
            Stubs.WaitFor(() => Stubs.BrowserUrls().Contains("http://feedback.example/dict/feedback/web/?p=pc&v=radio"), "the feedback page");
            Stubs.WaitFor(() => Stubs.BrowserUrls().Contains("http://radio.example/site/news"), "the channel's site");

            // A UserChoice key without a Progid falls back to the http handler, and a URL with a
            // space reaches the browser as one argument.
            string choice = @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice";
            // Records whether the key already existed, so the finally block deletes it only when
            // this test created it.
            bool made = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(choice) == null;
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(choice).Close();
            try
            {
                Ui.Call(_form, "OpenUrlInDefaultBrowser", "http://radio.example/site/news?q=sleep tips");
            }
            finally
            {
                if (made)
                {
                    Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(choice);
                }
            }
            // The browser log must show the space encoded as %20 in a single URL.
            Stubs.WaitFor(() => Stubs.BrowserUrls().Contains("http://radio.example/site/news?q=sleep%20tips"), "the URL as one argument");
        }

        [Fact]
        public void UsageIsCountedAndLoggedAndClosingWithTypedTextAsksFirst()
        {
            // Visiting the second and third tabs should produce count requests of types 1003 and
            // 1005. Alongside these, the test expects type 1000 with value 0 and type 1006 with
            // the playing article's title.
            Ui.Run(() => Get<TabControl>("tabBottom").SelectedIndex = 1);
            Ui.Run(() => Get<TabControl>("tabBottom").SelectedIndex = 2);
            Stubs.WaitFor(() => Counted("1000", "0") && Counted("1003") && Counted("1005") && Counted("1006", "City+opens+new+library"), "the counters");
            // Playing an article also posts an instrumentation event to bing.com whose body names
            // the current article title.
            Stubs.WaitFor(() => Stubs.Server.Received.Any(r => r.Host == "www.bing.com" && r.BodyText.Contains("FRCurrentArticleTitle:City opens new library")), "the play event");

            Ui.Run(() => Get<TextBox>("txtBoxInput").Text = "typed");
            // Close is posted because typed dictation makes the form ask first. Answering No keeps
            // the form open, and the test then waits for a type 1001 count.
            Ui.Post(() => _form.Close());
            Assert.StartsWith("关闭电台将导致当前输入的听写内容丢失", Ui.AnswerMessage(DialogResult.No));
            Assert.True(Ui.Run(() => _form.Visible));
            Stubs.WaitFor(() => Counted("1001"), "the close counter");
        }
    }

    /// <summary>
    /// The rules under the radio's jobs.
    /// </summary>
    public class RadioRulesTests
    {
        [Fact]
        public void ParsersGiveNullForMissingOrBrokenAnswers()
        {
            // ParseXMLToObj gives null for null input, for a source holding only an ID, and for
            // unterminated XML.
            Assert.Null(SourceModel.ParseXMLToObj(null));
            Assert.Null(SourceModel.ParseXMLToObj("<Sources><Source><SourceID>x</SourceID></Source></Sources>"));
            Assert.Null(ArticleModel.ParseXMLToObj("<Articles><Article>", 1));
            // The second argument picks which element list is read: with 1, a HotArticles document
            // yields an empty list, and with 2 its HotArticle entries are read.
            Assert.Empty(ArticleModel.ParseXMLToObj("<HotArticles><HotArticle><ArticleID>9</ArticleID></HotArticle></HotArticles>", 1));
            Assert.Equal("9", ArticleModel.ParseXMLToObj("<HotArticles><HotArticle><ArticleID>9</ArticleID></HotArticle></HotArticles>", 2)[0].ArticleID);
        }

        [Fact]
        public void ToDBCTurnsFullWidthIntoHalfWidth()
        {
            // Full-width letters, digits, punctuation, tilde and the ideographic space become
            // ASCII, while Chinese characters and the ideographic full stop stay unchanged.
            Assert.Equal("Hello, World! 12 ~中文。", BCHelper.ToDBC("Ｈｅｌｌｏ，　Ｗｏｒｌｄ！ １２ ～中文。"));
        }

        /// <summary>
        /// Each case gives the dictated input, the original text, and the expected HTML. In the
        /// expected HTML, &lt;M&gt; marks an original word missing from the input and &lt;A&gt;
        /// marks an input word absent from the original.
        /// </summary>
        [Theory]
        [InlineData("the cat sat.", "The cat sat.", "The cat sat.")]
        [InlineData("the sat", "The cat sat", "The <M>cat</M> sat")]
        [InlineData("the big cat sat", "the cat sat", "the <A>big</A> cat sat")]
        [InlineData("the dog sat", "the cat sat", "the <A>dog</A> <M>cat</M> sat")]
        [InlineData("\"hello\" world <b>", "hello, world!", "hello, world! <A>&lt;b&gt;</A>")]
        public void MergerMarksMissedAndAddedWords(string input, string original, string expected)
        {
            // Output case and punctuation follow the original, so "the cat sat." against "The cat
            // sat." gets no marks. Quotes in the input are ignored, and markup found only in the
            // input is HTML-escaped, as in &lt;b&gt;.
            string html = new Merger(input, original).merge();
            // The placeholders in the expected strings are replaced with these inline-styled spans
            // before comparing.
            string missed = "<span style=\"color:#FFFFFF; background:#D9534F; padding:0 2px;\">";
            string added = "<span style=\"color:#999999; text-decoration:line-through;\">";
            Assert.Equal(expected.Replace("<M>", missed).Replace("</M>", "</span>").Replace("<A>", added).Replace("</A>", "</span>"), html);
        }
    }
}
