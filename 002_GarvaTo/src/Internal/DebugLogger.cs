using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace GarvaTo.Internal
{
    /// <summary>
    /// The library's log; writes to the debug output unless a client logger replaces the instance
    /// </summary>
    public class DebugLogger
    {
        private static DebugLogger _instance = new DebugLogger();

        /// <summary>
        /// Gets or sets the process-wide logger
        /// </summary>
        public static DebugLogger Instance
        {
            get { return _instance; }
            set { _instance = value ?? new DebugLogger(); }
        }

        public virtual void WriteLog(string message, params object[] args)
        {
            Debug.WriteLine(args == null || args.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, args));
        }

        public virtual void WriteException(Exception ex, params KeyValuePair<string, string>[] otherInfoItems)
        {
            this.WriteLog("{0} {1}", ex, string.Join(", ", otherInfoItems.Select(x => x.Key + "=" + x.Value)));
        }

        /// <summary>
        /// Verbose details go through the same log
        /// </summary>
        public void WriteVerboseInfo(string message, params object[] args)
        {
            this.WriteLog(message, args);
        }
    }
}
