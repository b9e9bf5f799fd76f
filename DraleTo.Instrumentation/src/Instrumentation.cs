/*
 * Records client events and posts them to a logging endpoint. Log turns a name and key/value data
 * into an <E> XML fragment and stores it through LogDataStorage; Immediate sends post it at once,
 * while Batch entries wait for SubmitPendingLogs, which posts stored entries in groups of up to
 * ten inside a <ClientInstRequest> envelope. Posts run asynchronously through
 * InstrumentationUtilities. Its completion event deletes the sent entries on success and releases
 * the AutoResetEvent the group loop waits on. One process-wide logger instance owns the config,
 * the HTTP helper and the store.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;

namespace DraleTo.Instrumentation
{
    /// <summary>
    /// Configuration items
    /// </summary>
    internal class ConfigurationItems
    {
        // Information should be pushed to xls by POST
        public static string HostUrl = "http://www.bing.com/";
        public static string XlsLoggingUrl = "dict/xls.aspx?Type=Event.ClientInst";

        /// <summary>
        /// At most GroupEventMaxCount × SubmitOnceMaxRequestCount = 10 × 2 = 20 entries are read
        /// per SubmitPendingLogs call, in groups of up to 10.
        /// </summary>
        public static int GroupEventMaxCount = 10;
        public static int SubmitOnceMaxRequestCount = 2;
        /// <summary>
        /// 720 hours is 30 days; older stored entries are dropped unsent by
        /// RetrieveUnsubmittedEntries.
        /// </summary>
        public static int ExpiredHours = 720; //one month
    }

    public class InstrumentEvents
    {
        // Event Name
        public const string Activiation = "Event.ClientActivation";
        public const string Launch = "Event.AppInitialization";
        public const string Query = "Event.Query";
        public const string Click = "Event.Click";
        public const string Share = "Event.Share";

        // General Event Wrapper
        public const string GeneralEventName = "Event.ClientInst";

        public const string CIInstallation = "CI.Install";
        public const string CIStart = "CI.Activation";
        public const string CIClick = "CI.Click";
    }

    /// <summary>
    /// Instrument logger 
    /// </summary>
    public class InstrumentationLogger
    {
        //static instance of the logger object. will be implemented as singleton.
        private static InstrumentationLogger _instance;
        private InstrumentConfig _instruCfg;
        private InstrumentationUtilities _httpUtilities;
        private LogDataStorage _logDataProxy;
        private AutoResetEvent _submitOneLogCompleteEvent;

        private static object _mutext = new object();

        public static InstrumentationLogger GetInstance()
        {
            // The lock makes concurrent first calls share one instance; the constructor runs
            // inside it, so those callers wait while the store loads its file.
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new InstrumentationLogger();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentationLogger"/> class.
        /// </summary>
        private InstrumentationLogger()
        {
            _submitOneLogCompleteEvent = new AutoResetEvent(false);
            _instruCfg = new InstrumentConfig();
            _httpUtilities = new InstrumentationUtilities();
            _logDataProxy = new LogDataStorage(_instruCfg.LocalStoreFileName);

            // Without this handler sent entries would never leave the store, and the group loop in
            // _submitPendingLogs would wait forever.
            _httpUtilities.PostDataComplete += _httpUtilities_PostDataComplete;
        }

        public void Log(SendingType sendingType, string key, string value, string EventName)
        {
            // A dictionary initializer throws on a null key, and the two- and three-pair overloads
            // also throw when keys repeat.
            var data = new Dictionary<string, string> { { key, value } };
            Log(sendingType, data,EventName);
        }

        public void Log(SendingType sendingType, string key1, string value1, string key2, string value2, string EventName)
        {
            var data = new Dictionary<string, string> { { key1, value1 }, { key2, value2 } };
            Log(sendingType, data, EventName);
        }

        public void Log(SendingType sendingType, string key1, string value1, string key2, string value2, string key3, string value3, string EventName)
        {
            var data = new Dictionary<string, string> { { key1, value1 }, { key2, value2 }, { key3, value3 } };
            Log(sendingType, data, EventName);
        }

        /// <summary>
        /// Logs the specified sending type. 
        /// </summary>
        /// <param name="sendingType">Type of the sending.</param>
        /// <param name="data">The event data as key/value pairs.</param>
        /// <param name="EventName">The event name.</param>
        public void Log(SendingType sendingType, Dictionary<string, string> data, string EventName)
        {
            var timeStamp = Common.GetCurrentTimeStamp();

            var docPart = CreateEventXMLPayload(EventName, data);

            // Insert into the cache database
            var id = _logDataProxy.AddEntry(new LogEntry { LogContent = docPart, LogContentHash = docPart.GetHashCode(), LogDateTime = DateTime.UtcNow });

            // Batch list
            var idList = new List<int>();
            idList.Add(id);

            // Direct sending. 
            if (sendingType == SendingType.Immediate)
            {
                // The entry stays stored until the post's completion handler deletes it, so a
                // failed immediate send is retried by a later SubmitPendingLogs; Batch entries are
                // only stored.
                _submit(idList, docPart);
            }
        }

        /// <summary>
        /// Submits the pending logs.
        /// </summary>
        /// <param name="condition">Univeral Network condition. AnyNetwork: LAN or Wifi</param>
        public void SubmitPendingLogs(SendingCondition condition)
        {
            var sendNow = false;
            // SendingCondition has only AnyNetwork, which sends at once; no network state is
            // checked here.
            switch (condition)
            {
                case SendingCondition.AnyNetwork:
                    sendNow = true;
                    break;
            }

            if (sendNow)
            {
                _SubmitPendingLogs();
            }
        }

        /// <summary>
        /// _s the submit pending logs.
        /// </summary>
        private void _SubmitPendingLogs()
        {
            _submitPendingLogs();
            // Save rewrites the file from memory after the sends are started; deletions from posts
            // still in flight reach the file on a later Save.
            _logDataProxy.Save();
        }

        /// <summary>
        /// _s the submit pending logs.
        /// </summary>
        private void _submitPendingLogs()
        {
            var maxrequestCount = ConfigurationItems.GroupEventMaxCount * ConfigurationItems.SubmitOnceMaxRequestCount;
            var entries = _logDataProxy.RetrieveUnsubmittedEntries(maxrequestCount);
            var eventsCount = 0;
            var sb = new StringBuilder();
            var idList = new List<int>();
            foreach (var entry in entries)
            {
                idList.Add(entry.Id);
                sb.Append(entry.LogContent);
                eventsCount++;
                // With 15 entries, the first ten are posted as one group and waited on, and the
                // last five go out at the end without a wait; with 20, both groups are waited on
                // and nothing remains.
                if (eventsCount == ConfigurationItems.GroupEventMaxCount)
                {
                    // A signal left by an earlier post is cleared, so the wait is for this group.
                    _submitOneLogCompleteEvent.Reset();
                    _submit(idList, sb.ToString());
                    sb.Remove(0, sb.Length);
                    idList.Clear();
                    eventsCount = 0;
                    // Blocks with no timeout until _httpUtilities_PostDataComplete sets the event
                    // for this post.
                    _submitOneLogCompleteEvent.WaitOne();
                }
            }

            if (sb.ToString().Length > 0)
            {
                _submit(idList, sb.ToString());
            }
        }

        private void _submit(List<int> idList, string logContent)
        {
            // IDs travel as a string like "3_7_" through the async state and come back in the
            // completion handler.
            var idarray = Common.ConvertListToString(idList);
            var postData = CreateGroupXMLPayload(logContent);

            var subPath = string.Format("{0}{1}", ConfigurationItems.HostUrl, ConfigurationItems.XlsLoggingUrl);

            _httpUtilities.BeginPost(idarray, subPath, postData);
        }

        private void _httpUtilities_PostDataComplete(string idString, string url, bool isSuccess,
                                                     string errorMsg)
        {
            // Runs on the caller's thread when BeginPost catches a WebException, otherwise on
            // whichever thread completes the asynchronous call.
            var idArray = Common.ConvertStringToArray(idString);
            if (isSuccess)
            {
                foreach (var id in idArray)
                {
                    _logDataProxy.DeleteEntry(int.Parse(id));
                }
            }

            // The event is set whether or not the post succeeded, so the group loop moves on;
            // failed entries stay for a later submit.
            if (_submitOneLogCompleteEvent != null)
            {
                _submitOneLogCompleteEvent.Set();
            }
        }

        /// <summary>
        /// Creates the XML payload.
        /// </summary>
        /// <returns></returns>
        private string CreateGroupXMLPayload(string events)
        {
            // {1} appears twice, so STS and the group's TS carry the same timestamp; CID is the
            // user ID, empty when the setting gives none.
            string template = @"<ClientInstRequest><CID>{0}</CID><STS>{1}</STS><Group><M><TS>{1}</TS></M>{2}</Group></ClientInstRequest>";
            var data = string.Format(template, _instruCfg.BingDictUserID, Common.GetCurrentTimeStamp(), events);

            return data;
        }

        private string CreateEventXMLPayload(string eventName, Dictionary<string, string> eventDataDict)
        {
            // Keys and values are JSON-escaped; '>' becomes \u003e, so "]]>" cannot end the CDATA.
            string template = @"<E><T>{0}</T><TS>{1}</TS><D><![CDATA[{2}]]></D></E>";
            StringBuilder d = new StringBuilder();
            d.Append("{");
            // Builds a JSON object: key q with value a"b gives {"q":"a\"b"}, and an empty
            // dictionary gives {} since there is no comma to trim.
            foreach (var pair in eventDataDict)
            {
                d.Append(string.Format("\"{0}\":\"{1}\",", System.Web.HttpUtility.JavaScriptStringEncode(pair.Key), System.Web.HttpUtility.JavaScriptStringEncode(pair.Value)));
            }
            string sd = d.ToString();
            sd = sd.TrimEnd(',');
            sd = sd + "}";

            string data = string.Format(template, eventName, Common.GetCurrentTimeStamp(), sd);
            return data;
        }
    }

    /// <summary>
    /// Carries the request, its body and the ID string from BeginPost through both callbacks in
    /// InstrumentationUtilities.
    /// </summary>
    public class RequestAsyncState
    {
        public HttpWebRequest Request { get; set; }
        public string PostData { get; set; }
        public string IdArrystr { get; set; }
    }
}
