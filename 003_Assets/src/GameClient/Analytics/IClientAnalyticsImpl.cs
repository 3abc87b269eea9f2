/*
 * Analytics backend contract: Init with a distinct ID, then send queued GameEvents in batches.
 */
using System.Collections.Generic;
using Common.Debug;

namespace GameClient.Analytics
{
    interface IClientAnalyticsImpl
    {
        ILogger Log { get; }

        void Init(string distinctID);

        void SendBatchEvents(Queue<GameEvent> events);
    }
}
