/*
 * Keeps the most recent log records in a fixed-size ring buffer and serves them as text through
 * debug web handlers. Every level helper funnels into the five-argument Add. Add drops a record
 * whose level compares above minLevel; otherwise it stamps the record with an id, the monitor
 * time, the wall clock and the thread, and once the buffer is full it overwrites the oldest slot.
 * Readers go through PackJson, which walks the ring oldest first and applies a filter, so a client
 * can use ids as a cursor to fetch only newer records.
 */
using System;
using System.Text;
using System.Threading;
using AutoServer;

namespace Common.Debug
{
    public class Logger : ILogger
    {
        public ES.Monitor monitor { get; set; }

        public struct LogRecord
        {
            public ulong id;
            public LogLevel level;
            public LogTag tag;
            public int time;
            public DateTime timeStamp;
            public int threadId;
            public ulong entity;
            public string message;
            public string stackTrace;
        }

        /// <summary>
        /// lastRecord is the next slot to write, count is the number of valid slots (capped at
        /// BufferSize), and id is the next record id, which keeps rising when the ring wraps.
        /// </summary>
        protected LogRecord[] records;
        protected int lastRecord;
        protected ulong id;
        protected int count;
        private readonly int BufferSize;
        public LogLevel minLevel = LogLevel.Trace;
        public Action OnFatalError;


        public ulong LastID { get { return id; } }

        public Logger(int bufferSize = 20000)
        {
            BufferSize = bufferSize;
            records = new LogRecord[BufferSize];
        }

        public virtual void Add(LogLevel level, LogTag type, string message, ulong entity = 0)
        {
            // A stack trace is captured only for Error and Fatal; other levels get an empty
            // string.
            Add(level, type, message, level == LogLevel.Error || level == LogLevel.Fatal ? GetStack() : string.Empty, entity);
        }

        public virtual void Add(LogLevel level, LogTag type, string message, string stackTrace, ulong entity = 0)
        {
            if (level > minLevel)
            {
                return;
            }
            records[lastRecord].id = id;
            records[lastRecord].tag = type;
            records[lastRecord].level = level;
            records[lastRecord].time = monitor != null ? monitor.time : 0;
            records[lastRecord].timeStamp = DateTime.Now;
            records[lastRecord].entity = entity;
            records[lastRecord].threadId = Thread.CurrentThread.ManagedThreadId;
            records[lastRecord].message = message;
            records[lastRecord].stackTrace = stackTrace;

            id++;
            lastRecord++;
            // E.g. with BufferSize 4, after 6 adds lastRecord is 2 and count is 4, and slots 2, 3,
            // 0, 1 hold ids 2 to 5 in that order.
            count = Math.Min(count + 1, BufferSize);
            if (lastRecord == BufferSize)
            {
                lastRecord = 0;
            }

        }

        public virtual void Log(LogTag type, string message, ulong entity = 0)
        {
            Add(LogLevel.Info, type, message, entity);
        }

        public virtual void Trace(LogTag type, string message, ulong entity = 0)
        {
            Add(LogLevel.Trace, type, message, entity);
        }

        public virtual void Warning(LogTag type, string message, ulong entity = 0)
        {
            Add(LogLevel.Warning, type, message, entity);
        }

        public virtual void Error(LogTag type, string message, ulong entity = 0)
        {
            Add(LogLevel.Error, type, message, entity);
        }

        public virtual void Fatal(LogTag type, string message, ulong entity = 0)
        {
            // The record is stored before OnFatalError runs, so the handler can already read it.
            Add(LogLevel.Fatal, type, message, entity);
            if (OnFatalError != null)
            {
                OnFatalError();
            }
        }

        /// <summary>
        /// When the buffer is full the oldest records start at lastRecord, so that tail is written
        /// before slots 0 to lastRecord - 1; each match becomes one tab-indented line.
        /// </summary>
        private string PackJson(Func<LogRecord, bool> f, Func<int, string> format)
        {
            StringBuilder sb = new StringBuilder();

            if (count == BufferSize)
            {
                for (int i = lastRecord; i < BufferSize; i++)
                {
                    if (f(records[i]))
                    {
                        sb.Append("\t" + format(i) + "\n");
                    }
                }
            }

            for (int i = 0; i < lastRecord; i++)
            {
                if (f(records[i]))
                {
                    sb.Append("\t" + format(i) + "\n");
                }
            }

            return sb.ToString();
        }

        protected string PackJson(Func<LogRecord, bool> f)
        {
            return "[" + PackJson(f, FormatJsonString) + "]";
        }

        /// <summary>
        /// Keys are unquoted and every record ends with a comma, so readers must accept JavaScript
        /// object syntax rather than strict JSON.
        /// </summary>
        private string FormatJsonString(int idx)
        {
            return string.Format("{{id:{0}, message:\"{1}\", tag:{2}, level:{3}, entity:{4}, time:{5}, timeStamp:\"{6}\", threadId:{7}, stackTrace:\"{8}\"}},",
                records[idx].id,
                Utility.CleanForJSON(records[idx].message),
                (long)records[idx].tag,
                (int)records[idx].level,
                records[idx].entity,
                records[idx].time,
                records[idx].timeStamp.ToString("dd-MM-yyyy HH:mm:ss.fff"),
                records[idx].threadId,
                Utility.CleanForJSON(records[idx].stackTrace));
        }

        /// <summary>
        /// Returns records from id lastKey onward whose level compares no higher than Error, one
        /// object per line, with no enclosing brackets.
        /// </summary>
        public string PackAnalytics(ulong lastKey, string extraData)
        {
            return PackJson((r) => { return r.id >= lastKey && r.level <= LogLevel.Error; }, (idx) => { return FormatAnalytics(idx, extraData); });
        }

        /// <summary>
        /// extraData is placed at {3}, just before stack, so it must be empty or a run of quoted
        /// key/value pairs ending in a comma. Messages are escaped with their newlines dropped;
        /// stack traces keep newlines as \n and turn backslashes into forward slashes.
        /// </summary>
        private string FormatAnalytics(int idx, string extraData)
        {
            return string.Format("{{\"error\":\"{0}\",\"time\":\"{1}\",{3}\"stack\":\"{2}\"}}",
                records[idx].message.Replace("\\", "\\\\").Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("\"", "\\\""),
                records[idx].timeStamp.ToUniversalTime().ToString("s") + "Z",
                records[idx].stackTrace.Replace("\\", "/").Replace("\n", "\\n").Replace("\r", string.Empty),
                extraData);
        }

        protected string PackDesc()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("{\n");
            sb.Append("tag_values:{\n");
            foreach(LogTag t in Enum.GetValues(typeof(LogTag)))
            {
                sb.AppendFormat("{0}:'{1}',", (long)t, t);
            }
            sb.Append("},\n");
            sb.Append("level_values:{\n");
            foreach (LogLevel l in Enum.GetValues(typeof(LogLevel)))
            {
                sb.AppendFormat("{0}:'{1}',", (int)l, l);
            }
            sb.Append("},\n");
            sb.Append("}");

            return sb.ToString();
        }
      
        /// <summary>
        /// Cuts the first five lines of the trace. If there are fewer newlines, IndexOf returns -1,
        /// idx falls back to 0 and the search starts over.
        /// </summary>
        private string GetStack()
        {
            string stackTrace = Environment.StackTrace;
            int idx = 0;
            for (int i = 0; i < 5; i++)
            {
                idx = stackTrace.IndexOf('\n', idx) + 1;
            }

            return stackTrace.Substring(idx);
        }

        /// <summary>
        /// Only the indices are reset; old slots stay in memory, but a count of 0 keeps PackJson
        /// from reading them, and ids start again at 0.
        /// </summary>
        public void Clear()
        {
            lastRecord = 0;
            id = 0;
            count = 0;
        }

        public virtual void InitWWW(Server www)
        {
            www.AddHandler("/log/data/", delegate (string req) {
                // An empty request means id 0, which returns everything still in the buffer.
                ulong lastKey = req == "" ? 0 : ulong.Parse(req);

                return PackJson(r => r.id >= lastKey);
            });

            www.AddHandler("/log/time/", delegate (string req) {
                // The request holds two lines, from and to, compared inclusively against each
                // record's stored monitor time; missing or non-numeric lines make it throw.
                string[] s = req.Split('\n');
                int fromTime = int.Parse(s[0]);
                int toTime = int.Parse(s[1]);

                return PackJson(r => r.time >= fromTime && r.time <= toTime);
            });

            www.AddHandler("/log/desc/", delegate (string req) {
                return PackDesc();
            });

            www.AddHandler("/log/clear/", delegate (string req) {
                Clear();
                return "clear";
            });
        }
    }
}
