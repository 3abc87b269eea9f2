// Stand-in for BestHTTP's HTTPResponse: status, headers and the whole body.
using System.Collections.Generic;
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        internal HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data;
        }

        internal List<byte[]> fragments;

        public bool IsStreamingFinished { get; internal set; }

        /// <summary>
        /// This stub takes no lock, unlike BestHTTP, which locks while taking the fragments that
        /// another thread adds.
        /// </summary>
        public List<byte[]> GetStreamedFragments()
        {
            var result = fragments;
            fragments = null;
            return result;
        }

        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public byte[] Data { get; private set; }

        public bool IsSuccess
        {
            get { return StatusCode >= 200 && StatusCode < 300 || StatusCode == 304; }
        }

        public string DataAsText
        {
            get { return Data == null ? null : Encoding.UTF8.GetString(Data); }
        }
    }
}
