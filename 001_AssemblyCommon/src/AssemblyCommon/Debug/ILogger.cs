/*
 * Logging contract: Add takes an explicit level, with an overload that carries a stack trace,
 * while Trace, Warning, Log, Error and Fatal take no level.
 */
using System;
namespace Common.Debug
{
    public interface ILogger
    {
        /// <summary>
        /// In every method, entity is optional and defaults to 0.
        /// </summary>
        void Add(LogLevel level, LogTag type, string message, UInt64 entity = 0);        
        void Add(LogLevel level, LogTag type, string message, string stackTrace, UInt64 entity = 0);

        void Trace(LogTag type, string message, UInt64 entity = 0);
        void Warning(LogTag type, string message, UInt64 entity = 0);
        void Log(LogTag type, string message, UInt64 entity = 0);
        void Error(LogTag type, string message, UInt64 entity = 0);
        void Fatal(LogTag type, string message, UInt64 entity = 0);

        void InitWWW(AutoServer.Server www);
        string PackAnalytics(UInt64 lastKey, string extra);

        ES.Monitor monitor { get; set; }
        UInt64 LastID { get; }
    }
}
