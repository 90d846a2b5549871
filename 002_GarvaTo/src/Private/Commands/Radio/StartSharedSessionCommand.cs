using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Radio
{
    /// <summary>
    /// Requests the start of a shared Radio play session.
    /// </summary>
    internal sealed class StartSharedSessionCommand : StartPlaySessionCommandBase
    {
        /// <summary>
        /// Gets or sets the Id of the shared session to start.
        /// </summary>
        public string ShareId
        {
            get;
            set;
        }

        /// <summary>
        /// The body holds only the share id under "linkid". A null ShareId is still written, as a
        /// JSON null.
        /// </summary>
        internal override string BuildRequestBody()
        {
            JObject body = new JObject();
            body.Add("linkid", ShareId);
            return body.ToString(Formatting.None);
        }
    }
}
