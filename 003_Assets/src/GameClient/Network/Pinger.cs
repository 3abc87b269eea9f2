/*
 * Measures round-trip times from the client to each game server the lobby reports, and puts the
 * averages into a battle request. Start registers with the lobby and the game network's ping
 * handler, then asks for the server list. ReceiveGameServers builds the target list and starts the
 * stopwatch used for both sending and timing. Update sends a round of pings every five seconds,
 * the handler records each reply's delay, and AddPings reads the averages when a ToBattle request
 * is filled in.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using Common.Debug;
using static Common.Game.Protocol.GS2C;
using static Common.Lobby.Protocol.C2L;
using static Common.Lobby.Protocol.L2C;
using UnityEngine;

namespace GameClient.Network
{
    public class Pinger : MonoBehaviour
    {
        private class Pingee
        {
            public IPEndPoint address;
            public ulong longAddr;
            public int sent;
            public List<int> pings = new List<int>();
        }

        List<Pingee> pingees;
        Stopwatch timer;

        long nextPingTime = 0;
        const int pingAmount = 10;
        const int pingPeriodMillis = 5000;

        public void ReceiveGameServers(GetGameServersResult result)
        {
            pingees = new List<Pingee>();

            // Each entry packs the address above the low 16 bits and the port inside them: (A <<
            // 16) | 7777 gives address A and port 7777.
            for(int i = 0; i < result.ips.Length; ++i)
            {
                pingees.Add(new Pingee
                {
                    address = new IPEndPoint(
                        (long) (result.ips[i] >> 16),
                        (int) (result.ips[i] & 0xFFFF)),
                    longAddr = result.ips[i]
                });
            }

            timer.Start();
        }

        public void AddPings(ToBattle request)
        {
            var addrs = new List<ulong>();
            var pms = new List<int>();

            foreach(var pingee in pingees)
            {
                if(pingee.pings.Count >= 2) // One ping is the lag spike (observed)
                {
                    // Integer average that drops the first recorded reply: samples 120, 40, 50
                    // give (40 + 50) / 2 = 45. Servers with fewer than two replies are left out of
                    // both arrays, which stay index-aligned.
                    int pm = pingee.pings.Skip(1).Sum() / (pingee.pings.Count - 1);
                    addrs.Add(pingee.longAddr);
                    pms.Add(pm);
                }
            }

            request.pingAddr = addrs.ToArray();
            request.pingMs = pms.ToArray();
        }

        void Start()
        {
            timer = new Stopwatch();

            LobbyNet.instance.pinger = this;

            Common.Game.Net.instance.pingHandler = (addr, ping) =>
            {
                // Replies from endpoints not in the list are ignored. The delay is the timer now
                // minus the reply's timestamp, and SendPing is given readings of the same timer.
                var pingee = pingees.Find(p => p.address.Equals(addr));
                if(pingee == null)
                    return;

                pingee.pings.Add((int)(timer.ElapsedMilliseconds - ping.timestamp));
            };

            ClientMonitor.logger.Log(LogTag.Ping, "request game servers");
            LobbyNet.instance.GetGameServers();
        }

        void OnDestroy()
        {
            LobbyNet.instance.pinger = null;
            Common.Game.Net.instance.pingHandler = null;
        }

        void Update()
        {
            if(pingees == null)
                return;

            // nextPingTime starts at 0, so the first round goes out as soon as the timer has run.
            // A pingee is pinged while sent is 0 through pingAmount, so it gets at most eleven
            // pings.
            if(timer.ElapsedMilliseconds > nextPingTime)
            {
                foreach(var pingee in pingees)
                {
                    if(pingee.sent <= pingAmount)
                    {
                        Common.Game.Net.instance.SendPing(pingee.address, timer.ElapsedMilliseconds);
                        ++pingee.sent;
                    }
                }

                nextPingTime = timer.ElapsedMilliseconds + pingPeriodMillis;
            }
        }
    }
}
