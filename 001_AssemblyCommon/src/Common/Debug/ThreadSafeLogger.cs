/*
 * Guards the base logger's ring buffer with one private lock, taken around both Add overloads and
 * around each web handler's read or clear. Because the level helpers and the four-argument Add
 * reach the five-argument Add through virtual calls, they also run inside the lock.
 */
using System;
using AutoServer;

namespace Common.Debug
{
    public class ThreadSafeLogger : Logger
    {
        private readonly object lockObject = new object();

        public ThreadSafeLogger()
            : base(20000)
        {
        }

        /// <summary>
        /// The base four-argument Add calls the overridden five-argument Add, which takes the same
        /// lock again; C# locks are re-entrant on one thread, so this doesn't block.
        /// </summary>
        public override void Add(LogLevel level, LogTag type, string message, ulong entity = 0)
        {
            lock (lockObject)
            {
                base.Add(level, type, message, entity);
            }
        }

        public override void Add(LogLevel level, LogTag type, string message, string stackTrace, ulong entity = 0)
        {
            lock (lockObject)
            {
                base.Add(level, type, message, stackTrace, entity);
            }
        }

        /// <summary>
        /// Registers the same routes as the base with the lock added; base.InitWWW is not called.
        /// </summary>
        public override void InitWWW(Server www)
        {
            www.AddHandler("/log/data/", delegate (string req)
            {
                ulong lastKey = req == "" ? 0 : ulong.Parse(req);

                lock (lockObject)
                {
                    return PackJson(r => r.id >= lastKey);
                }
            });

            www.AddHandler("/log/time/", delegate (string req)
            {
                string[] s = req.Split('\n');
                int fromTime = int.Parse(s[0]);
                int toTime = int.Parse(s[1]);

                lock (lockObject)
                {
                    return PackJson(r => r.time >= fromTime && r.time <= toTime);
                }
            });

            www.AddHandler("/log/desc/", delegate (string req)
            {
                string desc;
                lock (lockObject)
                {
                    desc = PackDesc();
                }
                return desc;
            });

            www.AddHandler("/log/clear/", delegate (string req)
            {
                lock (lockObject)
                {
                    Clear();
                }
                return "clear";
            });
        }
    }
}
