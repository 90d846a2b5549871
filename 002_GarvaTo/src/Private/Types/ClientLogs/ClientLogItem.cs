namespace GarvaTo.Private.Types.ClientLogs
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Newtonsoft.Json.Linq;
    /// <summary>
    /// Client log entry. ToJToken builds the body sent to the server.
    /// </summary>
    public class ClientLogItem
    {
        #region Properties
        /// <summary>
        /// The client name, which is used to tie the report to a garvato client.
        /// The following common client names map to those values:
        /// <list type="bullet">
        ///     <item>"android" - The GarvaTo Android client.</item>
        ///     <item>"windows" - The GarvaTo Windows Phone client.</item>
        ///     <item>"ios" - The GarvaTo iOS client.</item>
        ///     <item>"webapp" - GarvaTo's internal web client used for testing and diagnostics.</item>
        /// </list>
        /// </summary>
        public string Client { get; set; }

        /// <summary>
        /// The client version. This can be used on the backend to track bugs and trends between different
        /// versions of clients.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the log severity.
        /// </summary>
        public ClientLogSeverity Severity { get; set; }

        /// <summary>
        /// The category of the log.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// The log message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The log context. This should <strong>not</strong> contain any information that identifies
        /// users.
        /// </summary>
        public Dictionary<string, string> Context { get; set; }

        /// <summary>
        /// String representing the call stack of where the error happened. This is optional.
        /// </summary>
        public string StackTrace { get; set; }

        /// <summary>
        /// The datetime of when the log was written.
        /// </summary>
        public DateTime Date { get; set; }
        #endregion
        #region Internal Methods

        /// <summary>
        /// The server field names differ from the property names here, for example Version goes out
        /// as "instance".
        /// </summary>
        internal JToken ToJToken()
        {
            var token = new JObject();

            token.Add(new JProperty("client", Client));
            token.Add(new JProperty("instance", Version));
            // Severity is sent as the enum name in lower case.
            token.Add(new JProperty("severity", this.Severity.ToString().ToLowerInvariant()));
            token.Add(new JProperty("category", Category));
            token.Add(new JProperty("message", Message));
            // Changed to UTC first, with the offset written literally as +0000. A Date of
            // Unspecified kind is treated as local time by ToUniversalTime.
            token.Add(new JProperty("datetime", Date.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss+0000", CultureInfo.InvariantCulture)));

            // "stack" is left out when there is no trace, so it is never sent as null.
            if (this.StackTrace != null)
            {
                token.Add(new JProperty("stack", this.StackTrace));
            }

            // An empty or null Context sends no "context" key.
            if (Context != null && Context.Count > 0)
            {
                var context = new JObject();
                foreach (var pair in Context)
                {
                    // Each context key must be unique within this object. The dictionary already
                    // guarantees that.
                    context.Add(new JProperty(pair.Key, pair.Value));
                }
                token.Add(new JProperty("context", context));
            }

            return token;
        }
        #endregion
    }
}
