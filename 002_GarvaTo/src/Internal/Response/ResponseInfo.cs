using System.Collections.Generic;

namespace GarvaTo.Internal.Response
{
    /// <summary>
    /// The parts of a reply, beside its body, that a command may read
    /// </summary>
    public class ResponseInfo
    {
        public ResponseInfo(Dictionary<string, IEnumerable<string>> headers)
        {
            this.Headers = headers;
        }

        /// <summary>
        /// Gets the reply's headers by name (case-insensitive)
        /// </summary>
        public Dictionary<string, IEnumerable<string>> Headers { get; private set; }
    }
}
