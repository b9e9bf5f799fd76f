using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Engkoo.Ehc.Core;

namespace DraleTo.Instrumentation
{
    /// <summary>
    /// Local Log Entry
    /// </summary>
    public class LogEntry
    {
        /// <summary>
        /// Fields are joined by "###"; the content is everything between the url and the last two
        /// fields, so content holding "###" reads back whole.
        /// </summary>
        readonly string[] _sep ={ "###" };
        public LogEntry(string entryString)
        {
            try
            {
                // A field that does not parse, or too few fields, leaves the rest unset, so the
                // entry reads as expired and is dropped.
                var splitstr = entryString.Split(_sep, StringSplitOptions.None);
                Id = Int32.Parse(splitstr[0]);
                LogUrl = splitstr[1];
                LogContent = string.Join("###", splitstr, 2, splitstr.Length - 4);
                LogContentHash = Int32.Parse(splitstr[splitstr.Length - 2]);
                // Parsed with the current culture, as Serialize writes it; a culture change
                // between runs may fail or misread it.
                LogDateTime = DateTime.Parse(splitstr[splitstr.Length - 1]);
            }
            catch (Exception)
            {
            }
        }

        public LogEntry()
        {
        }

        /// <summary>
        /// Property Id.
        /// </summary>
        /// <value>The id.</value>
        public int Id { get; set; }
        /// <summary>
        /// Property LogURL. The posting url.
        /// </summary>
        /// <value>The log URL.</value>
        public string LogUrl { get; set; }
        /// <summary>
        /// Property LogContent. The content of HTTP Post.
        /// </summary>
        /// <value>The content of the log.</value>
        public string LogContent { get; set; }
        /// <summary>
        /// Property LogContentHash. The hash of Log content.
        /// </summary>
        /// <value>The log content hash.</value>
        public int LogContentHash { get; set; }
        /// <summary>
        /// Property Logging Time. UTC time.
        /// </summary>
        /// <value>The log date time.</value>
        public DateTime LogDateTime { get; set; }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns></returns>
        public String Serialize()
        {
            return String.Format("{0}###{1}###{2}###{3}###{4}", Id, LogUrl,
                                 LogContent, LogContentHash, LogDateTime);
        }
    }

    /// <summary>
    /// Manage Log Entries.
    /// </summary>
    public class LogDataStorage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogDataStorage"/> class.
        /// </summary>
        /// <param name="logFileName">Name of the log file name.</param>
        public LogDataStorage(string logFileName)
        {
            // The file sits in the user application data folder, named by the generated ID.
            _logFilePath = Path.Combine(SettingHelper.UserApplicationDataFolder, logFileName);
            Load();
        }

        private Dictionary<int, string> InMemoryLogData = new Dictionary<int, string>();
        private readonly ManualResetEvent _initCompleteEvent = new ManualResetEvent(false);

        private string _logFilePath;
        private static object _mutex = new object();
        private bool _dataChangedFlag;

        private int _logId;

        /// <summary>
        /// Adds the entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <returns></returns>
        public int AddEntry(LogEntry entry)
        {
            // Waits for Load so that ids do not collide with entries read from disk.
            _initCompleteEvent.WaitOne();
            if (entry.LogContent == "")
            {
                return -1;
            }

            lock (_mutex)
            {
                // Ids rise by one from the highest loaded id plus one.
                entry.Id = _logId++;
                var entryStr = entry.Serialize();
                InMemoryLogData.Add(entry.Id, entryStr);
                _dataChangedFlag = true;
            }
            return entry.Id;
        }

        /// <summary>
        /// Deletes the entry.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        public void DeleteEntry(int entryId)
        {
            lock (_mutex)
            {
                if (InMemoryLogData.ContainsKey(entryId))
                {
                    InMemoryLogData.Remove(entryId);
                }
            }
            // Set outside the lock; every call marks the data as changed, even when the id was not
            // present.
            _dataChangedFlag = true;
        }
        /// <summary>
        /// Retrieves the unsubmitted entries and drops the expired ones.
        /// </summary>
        public List<LogEntry> RetrieveUnsubmittedEntries(int max)
        {
            // Entries are parsed from their stored strings on each call; expired ones are removed
            // even after the max is reached.
            _initCompleteEvent.WaitOne();
            var expiredHours = ConfigurationItems.ExpiredHours;
            var entries = new List<LogEntry>();
            lock (_mutex)
            {
                var count = 0;
                var deleteIdList = new List<int>();
                foreach (var pair in InMemoryLogData)
                {
                    var entry = new LogEntry(pair.Value);
                    if (DateTime.UtcNow.Subtract(entry.LogDateTime).TotalHours >= expiredHours) //one month
                    {
                        deleteIdList.Add(pair.Key);
                        continue;
                    }

                    if (count >= max)
                    {
                        break;
                    }

                    entries.Add(entry);
                    count++;
                }
                foreach (var id in deleteIdList)
                {
                    // Deleted after the loop, because removing while iterating the dictionary
                    // would throw; re-entering the same lock is allowed.
                    DeleteEntry(id);
                }
            }
            return entries;
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public void Save()
        {
            _initCompleteEvent.WaitOne();
            Refresh();
        }

        private void Load()
        {
            // Each line is "id\tentry"; the entry itself holds the "###" fields.
            var largestEntryId = -1;
            foreach (var id in InMemoryLogData.Keys)
            {
                if (id > largestEntryId)
                {
                    largestEntryId = id;
                }
            }

            try
            {
                string[] lines = File.ReadAllLines(_logFilePath);
                foreach (string l in lines)
                {
                    // Split at the first tab only, so a tab in the content stays in the entry; a
                    // line that is not "id\tentry" is skipped and the others are kept.
                    string[] rowdata = l.Split(new[] { '\t' }, 2);
                    int id;
                    if (rowdata.Length < 2 || !int.TryParse(rowdata[0], out id))
                    {
                        continue;
                    }
                    string entry = rowdata[1];
                    if (!InMemoryLogData.ContainsKey(id))
                    {
                        InMemoryLogData.Add(id, entry);
                        if (id > largestEntryId)
                        {
                            largestEntryId = id;
                        }
                    }
                }
                if (InMemoryLogData.Keys.Count > 0)
                {
                    _logId = largestEntryId + 1;
                    largestEntryId++;

                }
                else
                {
                    _logId = 0;
                }
            }
            catch (FileNotFoundException)
            {
                _logId = 0;
            }
            catch (Exception)
            {
                // A file that cannot be read is recreated empty; the FileStream returned is
                // closed at once.
                File.Create(_logFilePath).Close();
                _logId = 0;
            }

            if (_initCompleteEvent != null)
            {
                _initCompleteEvent.Set();
            }
        }

        private void Refresh()
        {
            // Rewrites the whole file only when something changed; write errors are ignored and
            // the data stays in memory.
            if (!_dataChangedFlag)
            {
                return;
            }

            try
            {
                // The file is rewritten from the dictionary while holding _mutex, so adds and
                // deletes wait for the write.
                lock (_mutex)
                using (var sw = new StreamWriter(File.Create(_logFilePath)))
                {
                    foreach (var entry in InMemoryLogData)
                    {
                        sw.Write(entry.Key + "\t" + entry.Value + "\r\n");
                    }
                }
            }
            catch (Exception)
            {
            }
        }

    }

    /// <summary>
    /// Sending type.
    /// Immediate;for the log entry will be sent right away.
    /// Batch; for the log entry will be sent together for a batch.
    /// </summary>
    public enum SendingType
    {
        Immediate,
        Batch,
    }

    /// <summary>
    /// xls register.
    /// </summary>
    public enum SendingCondition
    {
        AnyNetwork
    }
}
