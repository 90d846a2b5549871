/*
 * Lets the library's DebugLogger calls reach a client-supplied IClientLogger.
 * FirstPartyClientSettings.Logger installs one as DebugLogger.Instance each time a logger is
 * assigned.
 */
using System;
using System.Collections.Generic;
using GarvaTo.Internal;

namespace GarvaTo.Private.Settings
{
    internal class ClientLoggerAdapter : DebugLogger
    {
        private readonly IClientLogger _logger;

        public ClientLoggerAdapter(IClientLogger clientLogger)
        {
            _logger = clientLogger;
        }

        public override void WriteLog(string message, params object[] args)
        {
            // Every message is sent under the fixed "MusicApi" category, with the format arguments
            // passed through unchanged.
            _logger.WriteLog("MusicApi", message, args);
        }

        public override void WriteException(Exception ex, params KeyValuePair<string, string>[] otherInfoItems)
        {
            _logger.WriteException(ex, otherInfoItems);
        }
    }
}
