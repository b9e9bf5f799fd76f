/*
 * Exercises the word challenge dialog's logic by reflection on an instance made without running
 * its constructor. Each test checks what a step writes to the ini files under the app data folder,
 * or what it sends to the server from Stubs. Thread calls the private static workers, Set fills
 * private fields, and the quota file is read and written directly through ConfigManager so each
 * test can set its starting state. Offline briefly points the default web proxy at a port nothing
 * listens on, to reach the failure replies. The tests share these ini files, so several of them
 * put RemainQuota back to 20 when they finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using WordChallenge;
using WordChallenge.CommonUtility;
using WordChallenge.CoreUtil;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The logic behind the word challenge's page that runs without a browser engine, against the
    /// quiz stand-in.
    /// </summary>
    public class WordChallengeTests
    {
        private static readonly string QuotaFile = Path.Combine(IOUtility.AppDataDir, @"OralEnglish\config\ChallengeQuota.ini");
        /// <summary>
        /// GetUninitializedObject skips every constructor and field initialiser, so no window or
        /// page exists and the fields start at null or zero until a test or a worker fills them.
        /// </summary>
        private readonly WordChallengeDlg _dialog;

        /// <summary>
        /// Application.StartupPath is the test host's folder here, which lacks the dialog's icon
        /// and page, so the logic runs on the dialog's state without its window; the window is
        /// started as its own program.
        /// </summary>
        public WordChallengeTests()
        {
            // The value is discarded; reading the property ahead of any request is the point.
            var server = Stubs.Server;
            _dialog = (WordChallengeDlg)FormatterServices.GetUninitializedObject(typeof(WordChallengeDlg));
        }

        /// <summary>
        /// Looks up a private static worker of the dialog by name and invokes it; the tests pass
        /// the dialog itself as the first argument. A wrong name makes GetMethod return null, and
        /// the call then throws.
        /// </summary>
        private static object Thread(string name, params object[] args)
        {
            return typeof(WordChallengeDlg).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        /// <summary>
        /// Fills a private instance field of _dialog so that a worker finds the state it reads.
        /// </summary>
        private void Set(string field, object value)
        {
            typeof(WordChallengeDlg).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_dialog, value);
        }

        private static string Quota(string key)
        {
            // GetValue fills this by ref, so an empty string is what comes back when it leaves the
            // value unchanged.
            string value = "";
            new ConfigManager(QuotaFile).GetValue("general", key, ref value);
            return value;
        }

        private static void SetQuota(string key, string value)
        {
            // Each call opens the file anew, so a read right after a write by the dialog or by
            // another process sees the new value.
            new ConfigManager(QuotaFile).SetValue("general", key, value);
        }

        /// <summary>
        /// Sends the quiz client's requests to a closed port while the action runs.
        /// </summary>
        private static void Offline(Action action)
        {
            // The default proxy is cast to WebProxy, and its current address is saved so it can be
            // put back afterwards.
            var proxy = (WebProxy)WebRequest.DefaultWebProxy;
            Uri stub = proxy.Address;
            // Binding port 0 lets the system pick a free port. Stopping the listener at once
            // leaves that port closed, so requests sent through the proxy are refused.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            proxy.Address = new Uri("http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/");
            probe.Stop();
            try
            {
                action();
            }
            finally
            {
                // This is restored in finally so that a failed assertion inside the action doesn't
                // leave later tests offline.
                proxy.Address = stub;
            }
        }

        [Fact]
        public void TheDialogStartsAndItsTimerKeepsTheQuota()
        {
            // The program file is found beside the dialog's assembly, whose CodeBase URI is turned
            // into a local path.
            string exe = Path.Combine(Path.GetDirectoryName(new Uri(typeof(WordChallengeDlg).Assembly.CodeBase).LocalPath), "WordChallenge.exe");
            // A last challenge date ten days back, with 3 remaining out of 20, is a stale state
            // that the started program is expected to renew to 20.
            SetQuota("TotalQuota", "20");
            SetQuota("RemainQuota", "3");
            SetQuota("LastChallengeDate", DateTime.Now.AddDays(-10).ToString("yyyy/MM/dd"));
            // The path is quoted so that spaces survive, and UseShellExecute false starts mono
            // directly.
            Process dialog = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false });
            try
            {
                // Polling the ini file avoids racing the program's startup.
                Stubs.WaitFor(() => Quota("RemainQuota") == "20", "the quota renewed at start");
                Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), Quota("LastChallengeDate"));
                // The stale state is written again while the program runs, so only its periodic
                // timer can renew it now; this wait gets its own limit of 25.
                SetQuota("RemainQuota", "3");
                SetQuota("LastChallengeDate", DateTime.Now.AddDays(-10).ToString("yyyy/MM/dd"));
                Stubs.WaitFor(() => Quota("RemainQuota") == "20", "the timer renewing the quota", 25);
                // The process must still be alive, which shows the renewal came from the running
                // timer.
                Assert.False(dialog.HasExited);
            }
            finally
            {
                // The process is killed in finally so that a failed wait doesn't leave it running.
                dialog.Kill();
            }
        }

        [Fact]
        public void TheQuotaIsKeptForTheDayAndTakenDownToNone()
        {
            // With today's date stored, InitChallengeQuota must keep the remaining 3 rather than
            // reset it.
            SetQuota("LastChallengeDate", DateTime.Now.ToString("yyyy/MM/dd"));
            SetQuota("RemainQuota", "3");
            WordChallengeDlg.InitChallengeQuota();
            Assert.Equal("3", Quota("RemainQuota"));

            SetQuota("RemainQuota", "1");
            // From 1, taking one returns 0. Taking one more at 0 returns -1, and the file stays at
            // "0".
            Assert.Equal(0, _dialog.AddChallengeQuota(-1));
            Assert.Equal(-1, _dialog.AddChallengeQuota(-1));
            Assert.Equal("0", Quota("RemainQuota"));
            SetQuota("RemainQuota", "20");
        }

        [Fact]
        public void ThePoolListShowsTheOralPoolsWithTheirBestScoreOrTheRetryMarkup()
        {
            // A best result of 80 is stored for OralTravel, so its item shows 80 while OralDaily
            // is expected to show 0.
            new ConfigManager(Path.Combine(IOUtility.AppDataDir, @"OralEnglish\config\BestResult.ini")).SetValue("OralTravel", "Percent", "80");
            string markup = (string)Thread("GetQuestionPoolListThread", _dialog);
            // Items alternate odd-line and even-line in list order, and CET4, a pool of another
            // type, must not appear.
            Assert.Contains(string.Format(SettingHelper.QuestionPoolListItemFormat, "odd-line", "OralDaily", "QPT_OralEnglish", "日常口语", "0"), markup);
            Assert.Contains(string.Format(SettingHelper.QuestionPoolListItemFormat, "even-line", "OralTravel", "QPT_OralEnglish", "旅游口语", "80"), markup);
            Assert.DoesNotContain("CET4", markup);

            // A fresh dialog is used so that nothing the first call left in _dialog's fields
            // affects the offline call.
            var offline = (WordChallengeDlg)FormatterServices.GetUninitializedObject(typeof(WordChallengeDlg));
            Offline(() => Assert.Equal(SettingHelper.QuestionPoolListGetFailFormat, Thread("GetQuestionPoolListThread", offline)));
        }

        [Fact]
        public void AChallengeTakesRankDataQuestionsAndQuotaOrSaysWhatFailed()
        {
            SetQuota("RemainQuota", "20");
            Thread("GetQuestionPoolListThread", _dialog);
            // After the pool list is fetched, asking for CET4 through the pronunciation challenge
            // is expected to fail with FailGetRankData.
            Assert.Equal(new[] { "FailGetRankData" }, Thread("getNewQuestionsThread_PronChallenge", _dialog, "CET4", "QPT_QuestionAndOptions", "四级词汇"));

            // A successful start returns the page function's name, then the pool id, type and
            // name, then the question markup.
            var started = (string[])Thread("getNewQuestionsThread_PronChallenge", _dialog, "OralDaily", "QPT_OralEnglish", "日常口语");
            Assert.Equal(new[] { "setQuestions_PC", "OralDaily", "QPT_OralEnglish", "日常口语" }, started.Take(4));
            Assert.StartsWith(string.Format(SettingHelper.QuestionFormat_PC, 1, "Q001", 1, "How are you today", "Good morning, how are you today?"), started[4]);
            // Split gives one more piece than there are separators, so subtracting 1 counts the
            // question blocks: five here.
            Assert.Equal(5, started[4].Split(new[] { "class=\"question\"" }, StringSplitOptions.None).Length - 1);
            // Starting the challenge used one unit of quota, 20 down to 19.
            Assert.Equal("19", Quota("RemainQuota"));

            Offline(() => Assert.Equal(new[] { "FailGetNewQuestions" }, Thread("getNewQuestionsThread_PronChallenge", _dialog, "OralDaily", "QPT_OralEnglish", "日常口语")));
            SetQuota("RemainQuota", "0");
            // With no quota left, the choice worker answers only NoRemainQuota.
            Assert.Equal(new[] { "NoRemainQuota" }, Thread("getNewQuestionsThread", _dialog, "OralTravel", "QPT_OralEnglish", "旅游口语"));
            SetQuota("RemainQuota", "20");
        }

        [Fact]
        public void ChoiceAnswersAreRecordedAndTheResultIsPosted()
        {
            // The pool list is taken straight from the client, so the choice worker has it without
            // running the list worker.
            Set("currentQuestionPoolList", ClientUtil.GetQuestionPoolList().Data);
            var started = (string[])Thread("getNewQuestionsThread", _dialog, "CET4", "QPT_QuestionAndOptions", "四级词汇");
            Assert.Equal("setQuestions", started[0]);
            // Only a 40-character prefix of the formatted correct choice is matched.
            Assert.Contains(string.Format(SettingHelper.ChoiceFormat, "Q012C1", "right", "A", "abandon").Substring(0, 40), started[4]);
            foreach (string option in new[] { "Q012C1", "Q012C2", "Q012C3", "Q012C4" })
            {
                Assert.Contains("<div class=\"question-choice-id\">" + option + "</div>", started[4]);
            }

            // An unknown choice or question id returns false. Answering Q012 twice still leaves a
            // single Answer, whose only chosen option is the last one, Q012C1.
            Assert.False(_dialog.SetQuestionAnswer("Q012", "nope"));
            Assert.True(_dialog.SetQuestionAnswer("Q012", "Q012C2"));
            Assert.True(_dialog.SetQuestionAnswer("Q012", "Q012C1"));
            Assert.False(_dialog.SetQuestionAnswer("nope", "Q012C1"));
            var answers = Ui.Field<List<Answer>>(_dialog, "currentAnswerList");
            Answer answer = Assert.Single(answers);
            Assert.Equal(new[] { "Q012C1" }, answer.Choices.Where(c => c.UserAnswer).Select(c => c.ID));

            Assert.True(_dialog.SubmitResultThread(new ExamResultRequest { QuestionPool = "CET4", Score = 66, TimeUsed = 12, Answers = answers }));
            // The posted result is checked against the exam results the server recorded.
            Assert.Contains(Stubs.Server.Quiz.ExamResults, r => r.Score == 66 && r.Answers.Single().Choices.Single(c => c.UserAnswer).ID == "Q012C1");
        }

        [Fact]
        public void TheEvaluationGivesThePageEachWordsScoreAsJson()
        {
            // These are the question id the worker echoes back and the audio id it puts into the
            // JSON.
            Set("_questionId", "Q007");
            Set("_SubmittingAudioId", 4);
            // The recording is built from seven rising values, and the first word is expected to
            // score below the last.
            var request = new SentenceEvaRequestV2 { Guid = "Q007", AudioStreamBase64 = Convert.ToBase64String(Stubs.Wav(2000, 4000, 6000, 8000, 10000, 12000, 14000)), AuType = AudioType.Wav };
            var result = (string[])Thread("GetOralEnglishEvaluationThread", _dialog, request);
            Assert.Equal("SetEvaluationResult_PC", result[0]);
            Assert.Equal("Q007", result[1]);

            // JavaScriptSerializer yields dictionaries and object arrays, and every value read
            // here arrives as a string.
            var json = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(result[2]);
            Assert.Equal("4", json["ResultAudioId"]);
            var words = ((object[])json["Words"]).Cast<Dictionary<string, object>>().ToList();
            Assert.Equal(new[] { "I", "would", "like", "a", "ticket", "to", "London", "please" }, words.Select(w => w["WordText"]));
            Assert.True(double.Parse((string)words[0]["WordScore"]) < double.Parse((string)words[7]["WordScore"]));
            // The first word starts at 0, and the second starts where the first ended.
            Assert.Equal("0", words[0]["WordStartTime"]);
            Assert.Equal(words[0]["WordEndTime"], words[1]["WordStartTime"]);

            request.Guid = "nope";
            // A question id the server doesn't know yields only the failure name.
            Assert.Equal(new[] { "FailGetOralEnglishEvaluation_PC" }, Thread("GetOralEnglishEvaluationThread", _dialog, request));
        }

        [Fact]
        public void RecentResultsKeepTheTenNewestAndRankTheBestThree()
        {
            string file = Path.Combine(IOUtility.AppDataDir, @"OralEnglish\config\RecentResult.ini");
            var config = new ConfigManager(file, true);
            Func<string, string, string> value = (section, key) =>
            {
                string v = "";
                config.GetValue(section, key, ref v);
                return v;
            };

            // Each new result becomes RecentResult1 and pushes the others down. After 50, 80, 30
            // and 90 the items read 90, 30, 80, 50, so the best three are items 1, 3 and 4.
            foreach (int percent in new[] { 50, 80, 30, 90 })
            {
                _dialog.UpdateRecentResult("2026/12/01", "10:00:00", percent.ToString(), "OralDaily", "日常口语");
            }
            Assert.Equal(new[] { "1", "3", "4" }, new[] { "Rank1Item", "Rank2Item", "Rank3Item" }.Select(k => value("general", k)));
            Assert.Equal("50", value("RecentResult4", "Percent"));

            // Seven more results make eleven, and the oldest, 50, falls past item 10. That leaves
            // 5, 15, 40, 35, 25, 20, 10, 90, 30, 80, so the best three are items 8, 10 and 3.
            foreach (int percent in new[] { 10, 20, 25, 35, 40, 15, 5 })
            {
                _dialog.UpdateRecentResult("2026/12/02", "11:00:00", percent.ToString(), "OralTravel", "旅游口语");
            }
            Assert.Equal("10", value("general", "Count"));
            Assert.Equal("", value("RecentResult11", "Percent"));
            Assert.Equal("80", value("RecentResult10", "Percent"));
            Assert.Equal(new[] { "8", "10", "3" }, new[] { "Rank1Item", "Rank2Item", "Rank3Item" }.Select(k => value("general", k)));
        }

        [Fact]
        public void LinksFeedbackAndClicksLeaveTheDialog()
        {
            // The control is created on the Ui thread, which has the message loop and the STA
            // apartment it needs.
            var browser = Ui.Run(() => new ExtendedWebBrowser());
            browser.NewWindow3 += _dialog.OnNewWindow3;
            object window = null;
            bool cancel = false;
            // Raising NewWindow3 through the event sink acts like the page opening a link in a new
            // window. The dialog must cancel it and hand the URL to the default browser.
            new ExtendedWebBrowser.EventSink(browser).NewWindow3(ref window, ref cancel, 0, "", "http://cn.bing.com/search?q=ticket");
            Assert.True(cancel);
            Stubs.WaitFor(() => Stubs.BrowserUrls().Contains("http://cn.bing.com/search?q=ticket"), "the link in the default browser");
            // The space must arrive escaped as %20, so the link reaches the browser as one
            // argument.
            new ExtendedWebBrowser.EventSink(browser).NewWindow3(ref window, ref cancel, 0, "", "http://cn.bing.com/search?q=good morning");
            Stubs.WaitFor(() => Stubs.BrowserUrls().Contains("http://cn.bing.com/search?q=good%20morning"), "the link as one argument");

            // Feedback is sent before the call returns, and the server records it under the
            // question id.
            _dialog.SendFeedbackThread(_dialog, "Q013");
            Assert.Contains(Stubs.Server.Quiz.Feedbacks, f => f.QuestionID == "Q013");

            _dialog.AddToLog("WordChallenge_Submit");
            // The click event arrives later, so the test polls for a request whose body holds the
            // event name and the app prefix.
            Stubs.WaitFor(() => Stubs.Server.Received.Any(r => r.Host == "www.bing.com" && r.BodyText.Contains("\"Name\":\"WordChallenge_Submit\"") && r.BodyText.Contains("Desktop.OralEnglish.")), "the click event");
        }

        [Fact]
        public void IniFilesKeepSectionsSkipCommentsAndResolveReferences()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
            // The lines cover a key before any section, comments starting with ; and #, a padded
            // key and value, a %Root% reference, an empty value, a value containing =, an unknown
            // reference and a section with no keys.
            File.WriteAllLines(file, new[] { "; comment", "before=section", "[general]", " Root = C: ", "Path=%Root%\\x", "Empty=", "# other comment", "a=b=c", "[other]", "Missing=%Nope%\\y", "[bare]" });

            var reader = new IniFileReader(file);
            // Keys and values are trimmed, and %Root% resolves within the section. An unknown
            // reference empties the whole value, a key before any section isn't kept, and the
            // empty section isn't listed.
            Assert.Equal("C:\\x", reader.GetStringProperty("general", "Path"));
            Assert.Equal("", reader.GetStringProperty("general", "Empty"));
            Assert.Equal("b=c", reader.GetStringProperty("general", "a"));
            Assert.Equal("", reader.GetStringProperty("other", "Missing"));
            Assert.Equal("", reader.GetStringProperty("general", "before"));
            Assert.Equal(new[] { "general", "other" }, reader.GetSections());
            // The raw value is split on the separator that is passed in.
            Assert.Equal(new[] { "b", "c" }, reader.GetListProperty("general", "a", "="));
            // An empty value is not a number, so the int getter throws FormatException.
            Assert.Throws<FormatException>(() => reader.GetIntProperty("general", "Empty"));

            // The writer rewrites the whole file: comments and the key outside any section
            // disappear, an existing key is replaced and a new section is added.
            var writer = new IniFileWriter(file, System.Text.Encoding.UTF8);
            writer.WriteItem("general", "Empty", "now");
            writer.WriteItem("fresh", "k", "v");
            writer.Close();
            // Dispose also saves the write, just as Close does.
            using (var disposed = new IniFileWriter(file, System.Text.Encoding.UTF8))
            {
                disposed.WriteItem("fresh", "using", "kept");
            }
            string[] lines = File.ReadAllLines(file);
            Assert.DoesNotContain(lines, l => l.StartsWith(";") || l.StartsWith("#") || l.Contains("before"));
            reader = new IniFileReader(file);
            Assert.Equal("now", reader.GetStringProperty("general", "Empty"));
            Assert.Equal("v", reader.GetStringProperty("fresh", "k"));
            Assert.Equal("kept", reader.GetStringProperty("fresh", "using"));
            // The indexer returns the stored text with its reference unresolved, unlike
            // GetStringProperty.
            Assert.Equal("%Root%\\x", reader["general"]["Path"]);
        }
    }
}
