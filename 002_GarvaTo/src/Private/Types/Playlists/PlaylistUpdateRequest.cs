using System.Collections.Generic;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Playlists
{
    /// <summary>
    /// Represents a call to update a playlist
    /// </summary>
    internal sealed class PlaylistUpdateRequest
    {
        /// <summary>
        /// The media item ids to compose into the playlist
        /// </summary>
        public IList<string> Items { get; set; }

        /// <summary>
        /// The territory the list is being created in
        /// </summary>
        public string Territory { get; set; }

        /// <summary>
        /// Whether or not this playlist is only for preview.
        /// </summary>
        public bool IsPreview { get; set; }

        public string Mcc { get; set; }

        public string Mnc { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public Platform Platform { get; set; }

        public JToken ToJToken(GarvaTo.Internal.IMusicClientSettings settings)
        {
            JObject request = new JObject
            {
                { "items" , new JArray{ Items } }
            };

            // Optional fields are left out when null or empty rather than sent as empty strings.
            if(!string.IsNullOrEmpty(Territory)) request.Add("territory", Territory);

            if (IsPreview) request.Add("mode", "preview");

            // Platform is always sent, in lower case.
            request.Add("platform", Platform.ToString().ToLowerInvariant());

            if(!string.IsNullOrEmpty(Mnc)) request.Add("mnc", Mnc);

            if (!string.IsNullOrEmpty(Mcc)) request.Add("mcc", Mcc);

            if (!string.IsNullOrEmpty(Manufacturer)) request.Add("manufacturer", Manufacturer);

            if (!string.IsNullOrEmpty(Model)) request.Add("model", Model);

            return request;
        }
    }
}
