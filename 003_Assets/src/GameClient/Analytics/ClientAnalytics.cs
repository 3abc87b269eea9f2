/*
 * Queues game events at any time and, after Start, hands them in batches to every registered
 * analytics implementation at most once per SendInterval seconds of real time. Reset drops the
 * implementations and queued events and stops sending until Start is called again.
 */
using System;
using System.Collections.Generic;
using Common.Debug;

namespace GameClient.Analytics
{
    /// <summary>
    /// Collects game events and hands them to the analytics services in batches; sends nothing until Start.
    /// </summary>
    class ClientAnalytics
    {
        private const float SendInterval = 10f;

        public static ClientAnalytics instance;

        private readonly ILogger log;
        private readonly List<IClientAnalyticsImpl> impls = new List<IClientAnalyticsImpl>();
        private Queue<GameEvent> events = new Queue<GameEvent>();
        private bool started;
        private float nextSendTime;

        public bool FirstSession { get; private set; }
        public DateTime SignupDate { get; private set; }

        public ClientAnalytics(ILogger log)
        {
            this.log = log;
        }

        public void SendEvent(GameEvent gameEvent)
        {
            log.Trace(LogTag.Analytics, "event " + gameEvent.Name);
            events.Enqueue(gameEvent);
        }

        public void SetSignupDate(DateTime date)
        {
            SignupDate = date;
        }

        public void SetFirstSession()
        {
            FirstSession = true;
        }

        public void AddClientAnalytics(IClientAnalyticsImpl impl)
        {
            impls.Add(impl);
        }

        public void Reset()
        {
            impls.Clear();
            events.Clear();
            started = false;
            // SignupDate and nextSendTime are kept.
            FirstSession = false;
        }

        public void Start()
        {
            started = true;
        }

        public void Update()
        {
            // nextSendTime starts at 0, so the first Update after Start with queued events sends
            // at once.
            if (!started || events.Count == 0 || UnityEngine.Time.realtimeSinceStartup < nextSendTime)
                return;
            nextSendTime = UnityEngine.Time.realtimeSinceStartup + SendInterval;
            var batch = events;
            // The queue is swapped out so events added during sending go into the next batch, and
            // each implementation gets its own copy.
            events = new Queue<GameEvent>();
            foreach (var impl in impls)
                impl.SendBatchEvents(new Queue<GameEvent>(batch));
        }
    }
}
