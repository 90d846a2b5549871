using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Home
{
    /// <summary>
    /// Represents a homescreen response.
    /// </summary>
    public sealed class HomeResponse
    {
        /// <summary>
        /// Creates a new HomeResponse
        /// </summary>
        public HomeResponse()
        {
            // Starts with an empty list so Items is never null when the response has no "items"
            // array.
            this.Items = new List<HomeItem>();
        }

        /// <summary>
        /// Creates a new HomeResponse
        /// </summary>
        public HomeResponse(DateTime timestamp, IReadOnlyList<HomeItem> items)
        {
            this.Timestamp = timestamp;
            this.Items = items;
        }

        /// <summary>
        /// Gets or sets the timestamp associated with this homescreen response. This value is also known as the chain-token, and should be passed
        /// along to GetHomescreenAsync for the next request when there is more data available.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets a list of items and their attributes associated with the homescreen
        /// </summary>
        public IReadOnlyList<HomeItem> Items { get; private set; }

        /// <summary>
        /// Creates a new HomeResponse from a JToken object.
        /// </summary>
        public static HomeResponse FromJToken(JToken json, IMusicClientSettings settings = null)
        {
            // Builds a response; a missing timestamp leaves DateTime.MinValue.
            var response = new HomeResponse();

            DateTime timestamp;
            DateTime.TryParse(json.Value<string>("timestamp"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out timestamp);
            response.Timestamp = timestamp.ToUniversalTime();

            JArray items = json.Value<JArray>("items");
            if (items != null)
            {
                // Entries that fail to parse come back as null and are filtered out, so Items may
                // be shorter than the JSON array.
                response.Items = items
                    .Select(item => HomeItem.FromJToken(item, settings))
                    .Where(homeItem => homeItem != null)
                    .ToList();
            }

            return response;
        }
    }
}
