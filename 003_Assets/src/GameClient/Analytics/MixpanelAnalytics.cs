/*
 * Turns a queue of game events into one JSON array and posts it to the Mixpanel track endpoint in
 * a single request. Each entry holds the event name and a properties map: a copy of the event's
 * parameters plus the token and the current distinct id. The JSON is base64-encoded into a form
 * body. Init sets the id that AddClientData adds to each event, so events sent before Init carry
 * "unknown". The response is only checked and logged, and nothing is retried.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using Common.Debug;
using DeltaDNA;
using DeltaDNA.MiniJSON;

namespace GameClient.Analytics
{
    class MixpanelAnalytics : IClientAnalyticsImpl
    {
        private const string apiURL = "http://api.mixpanel.com/track/";
        private const string apiToken = "YOUR_MIXPANEL_TOKEN";

        public ILogger Log { get; protected set; }

        private string distinctID = "unknown";

        public MixpanelAnalytics(ILogger log)
        {
            this.Log = log;
        }

        /// <summary>
        /// An empty queue still sends a request whose body encodes an empty array.
        /// </summary>
        public void SendBatchEvents(Queue<GameEvent> events)
        {
            var list = new List<Dictionary<string, object>>();
            foreach (GameEvent gameEvent in events)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary["event"] = gameEvent.Name;
                // The parameters are copied, so adding the token and id below does not change the
                // event's own Params dictionary.
                Dictionary<string, object> properties = new Dictionary<string, object>(gameEvent.Params);

                AddClientData(properties);
                dictionary["properties"] = properties;

                list.Add(dictionary);
            }

            string json = Json.Serialize(list);
            HTTPRequest request = CreateRequest(apiURL, json, OnRequestFinished);
            request.Send();
        }

        public void Init(string distinctID)
        {
            this.distinctID = distinctID;
        }

        private void AddClientData(Dictionary<string, object> json)
        {
            json["token"] = apiToken;
            json["distinct_id"] = distinctID;
        }

        private HTTPRequest CreateRequest(string url, string json, OnRequestFinishedDelegate callback)
        {
            byte[] rawDataBytes = Encoding.UTF8.GetBytes(json);
            // Base64 output can contain '+', '/' and '='. In a form-urlencoded body these would be
            // read as a space or as separators, so they are percent-encoded.
            string serializedEvents = "data=" + Convert.ToBase64String(rawDataBytes).Replace("+", "%2B").Replace("/", "%2F").Replace("=", "%3D");

            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post, OnRequestFinished);
            request.RawData = Encoding.UTF8.GetBytes(serializedEvents);

            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            // The body is "data=" plus base64 text, which is all ASCII, so its character count
            // equals its UTF-8 byte count.
            request.AddHeader("Content-Length", serializedEvents.Length.ToString());
            return request;
        }

        private void OnRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
        {
            // A request counts as successful only when the status is 200 and the body is exactly
            // "1". A missing response is logged as well.
            if(response == null || response.StatusCode != 200 || response.DataAsText != "1")
            {
                Log.Error(LogTag.Analytics, "Mixpanel response fail!" + (response != null ? " Response: " + response.DataAsText : " No response."));
            }
        }
    }
}
