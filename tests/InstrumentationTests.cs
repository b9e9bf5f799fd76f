/*
 * Exercises the instrumentation logger and its on-disk entry store through the stub server,
 * matching posted bodies by a fresh GUID marker so that entries from other tests or earlier runs
 * never count. Immediate events are expected to post at once, while batch events wait for
 * SubmitPendingLogs. That flush posts in groups and removes only what was sent. LogDataStorage is
 * expected to drop expired entries and to reload exactly what Save wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using DraleTo.Instrumentation;
using Xunit;

namespace Tests
{
    public class InstrumentationTests
    {
        /// <summary>
        /// Narrows the stub server's shared, process-wide request log down to POST bodies sent to
        /// the bing.com /dict/xls.aspx endpoint that contain the marker. The marker keeps one
        /// test's posts apart from every other request the run has made.
        /// </summary>
        private static string[] Posts(string marker)
        {
            return Stubs.Server.Received.Where(r => r.Host == "www.bing.com" && r.PathAndQuery.StartsWith("/dict/xls.aspx") && r.Method == "POST" && r.BodyText.Contains(marker))
                .Select(r => r.BodyText).ToArray();
        }

        [Fact]
        public void ImmediatePostsTheEventAtOnceAndBatchWaits()
        {
            var server = Stubs.Server;
            string marker = Guid.NewGuid().ToString("N");
            InstrumentationLogger logger = InstrumentationLogger.GetInstance();

            logger.Log(SendingType.Batch, "batch", marker, "Event.Click");
            // Arguments run as key/value pairs with the event type last. The assertions expect the
            // pairs as a JSON object in argument order, so k1, marker, k2, v2 gives
            // {"k1":"<marker>","k2":"v2"}, next to <T>Event.Query</T>.
            logger.Log(SendingType.Immediate, "k1", marker, "k2", "v2", "Event.Query");
            logger.Log(SendingType.Immediate, "a", "1", "b", "2", "c", marker, "Event.Share");

            Stubs.WaitFor(() => Posts(marker).Length == 2, "two immediate posts");
            string[] posts = Posts(marker);
            Assert.Contains(posts, p => p.Contains("<T>Event.Query</T>") && p.Contains("{\"k1\":\"" + marker + "\",\"k2\":\"v2\"}"));
            Assert.Contains(posts, p => p.Contains("{\"a\":\"1\",\"b\":\"2\",\"c\":\"" + marker + "\"}"));
            Assert.All(posts, p => Assert.StartsWith("<ClientInstRequest><CID>", p));
            // The batch event must still be pending, so no matching body may contain its key.
            Assert.DoesNotContain(posts, p => p.Contains("\"batch\""));

            // The query mixes quotes, a backslash and the text ]]> to test escaping. Only the
            // trailing 32-character GUID is used as the marker, because the rest of the string may
            // appear escaped in the body.
            string query = "say \"hi\" C:\\ ]]> " + Guid.NewGuid().ToString("N");
            logger.Log(SendingType.Immediate, "q", query, "Event.Query");
            Stubs.WaitFor(() => Posts(query.Substring(query.Length - 32)).Length == 1, "the query's post");
            // Captures the JSON inside the CDATA of <D> and parses it with JavaScriptSerializer;
            // the q value must equal the original query character for character.
            string data = Regex.Match(Posts(query.Substring(query.Length - 32))[0], @"<D><!\[CDATA\[(.*?)\]\]></D>").Groups[1].Value;
            Assert.Equal(query, new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<System.Collections.Generic.Dictionary<string, string>>(data)["q"]);
        }

        [Fact]
        public void SubmitPendingLogsPostsGroupsOfTenAndDeletesWhatWasSent()
        {
            var server = Stubs.Server;
            InstrumentationLogger logger = InstrumentationLogger.GetInstance();
            // Flushes whatever earlier tests left pending and gives the post half a second, so
            // that leftovers cannot share a group with this test's twelve entries.
            logger.SubmitPendingLogs(SendingCondition.AnyNetwork);
            Thread.Sleep(500);
            string marker = Guid.NewGuid().ToString("N");
            for (int i = 0; i < 12; i++)
            {
                logger.Log(SendingType.Batch, "n", marker + i, "Event.Click");
            }

            // A failed post keeps the entries for the next flush.
            string host = ConfigurationItems.HostUrl;
            // Pointing HostUrl at a missing path makes this flush fail. The URL is put back before
            // the sleep, so only this one submit sees the bad host. The empty result shows nothing
            // was posted.
            ConfigurationItems.HostUrl = "http://www.bing.com/missing/";
            logger.SubmitPendingLogs(SendingCondition.AnyNetwork);
            ConfigurationItems.HostUrl = host;
            Thread.Sleep(500);
            Assert.Empty(Posts(marker));

            logger.SubmitPendingLogs(SendingCondition.AnyNetwork);
            Stubs.WaitFor(() => Posts(marker).Length == 2, "a group of ten and the rest");
            string[] posts = Posts(marker);
            // Twelve entries split into one post of ten <E> elements and one of two. Sorting makes
            // the check independent of which post arrived first.
            Assert.Equal(new[] { 2, 10 }, posts.Select(p => Regex.Matches(p, "<E>").Count).OrderBy(n => n));
            Assert.Equal(12, posts.Sum(p => Regex.Matches(p, marker).Count));
            Thread.Sleep(500);

            // A further flush must send nothing new, which shows that the posted entries were
            // removed from the store.
            logger.SubmitPendingLogs(SendingCondition.AnyNetwork);
            Thread.Sleep(500);
            Assert.Equal(2, Posts(marker).Length);
        }

        [Fact]
        public void ExpiredEntriesAreDroppedAndSaveWritesWhatANewStoreReadsBack()
        {
            string file = "store-" + Guid.NewGuid().ToString("N");
            var store = new LogDataStorage(file);
            // Dated one hour past ExpiredHours, so retrieval leaves it out.
            store.AddEntry(new LogEntry { LogContent = "<E>old</E>", LogDateTime = DateTime.UtcNow.AddHours(-ConfigurationItems.ExpiredHours - 1) });
            int fresh = store.AddEntry(new LogEntry { LogContent = "<E>new</E>", LogDateTime = DateTime.UtcNow });
            // Empty content is refused with -1 instead of an id.
            Assert.Equal(-1, store.AddEntry(new LogEntry { LogContent = "" }));

            Assert.Equal(new[] { "<E>new</E>" }, store.RetrieveUnsubmittedEntries(20).Select(e => e.LogContent));
            store.Save();

            // Tab and ### inside the content must survive Save and the reload unchanged.
            string tabbed = "<E>a\tb###c</E>";
            int kept = store.AddEntry(new LogEntry { LogContent = tabbed, LogDateTime = DateTime.UtcNow });
            store.Save();
            // A junk line appended to the saved file must be skipped when a new store loads it,
            // and must not break the load.
            File.AppendAllText(Path.Combine(Engkoo.Ehc.Core.SettingHelper.UserApplicationDataFolder, file), "not an entry\r\n");

            var reread = new LogDataStorage(file);
            var entries = reread.RetrieveUnsubmittedEntries(20);
            Assert.Equal(new[] { fresh, kept }, entries.Select(e => e.Id).OrderBy(id => id));
            Assert.Equal(tabbed, entries.Single(e => e.Id == kept).LogContent);
            // Ids continue from the highest reloaded id, so the next entry gets kept + 1.
            Assert.Equal(kept + 1, reread.AddEntry(new LogEntry { LogContent = "<E>next</E>", LogDateTime = DateTime.UtcNow }));
        }
    }
}
