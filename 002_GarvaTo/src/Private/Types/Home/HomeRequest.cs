using System;
using GarvaTo.Internal;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Home
{
    /// <summary>
    /// Represents a homescreen request.
    /// </summary>
    public sealed class HomeRequest
    {
        /// <summary>
        /// Gets or sets the timestamp (also known as the chain-token).
        /// The value will be returned through a call to GetHomescreenAsync when there is no more homescreen data to retrieve.
        /// </summary>
        public DateTime? Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the location of the client (also known as the geo-token).
        /// </summary>
        public Location Location { get; set; }

        /// <summary>
        /// Gets or sets the MNC
        /// </summary>
        public string Mnc { get; set; }

        /// <summary>
        /// Gets or sets the MCC
        /// </summary>
        public string Mcc { get; set; }

        /// <summary>
        /// Gets or sets the client side supported list of exclusive content (also known as exclusive-token)
        /// </summary>
        public string[] Exclusivity { get; set; }

        /// <summary>
        /// Converts the request to a JToken.
        /// </summary>
        internal JToken ToJToken(IMusicClientSettings settings)
        {
            // The territory always comes from the settings; settings must not be null here.
            var requestJson = new JObject
            {
                { "territory", settings.CountryCode },
            };

            // Location is sent only when set. Timestamp, Mnc, Mcc and Exclusivity are not written
            // by this method.
            if (this.Location != null)
            {
                requestJson.Add("location", this.Location.ToJToken());
            }

            return requestJson;
        }
    }
}
