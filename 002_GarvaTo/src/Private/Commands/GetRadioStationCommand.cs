using System;
using System.Collections.Generic;
using System.Linq;
using GarvaTo.Commands;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands
{
    /// <summary>
    /// Returns information about a specific radio station
    /// </summary>
    internal class GetRadioStationCommand : JsonMusicClientCommand<Response<Mix>>
    {
        /// <summary>
        /// The ID of the radio station (mix) to be returned.
        /// </summary>
        public string MixId { get; set; }

        /// <summary>
        /// Required sound quality of station, if this is null all results will be returned from
        /// service.
        /// </summary>
        public IEnumerable<SoundQuality> SoundQuality { get; set; }

        internal override string ContentType
        {
            get
            {
                return "application/vnd.nokia.ent.radiostation+json";
            }
        }

        /// <summary>
        /// An empty MixId throws. The path has no trailing slash.
        /// </summary>
        internal override void AppendUriPath(System.Text.StringBuilder uri)
        {
            if (string.IsNullOrEmpty(this.MixId))
                throw new ArgumentNullException("MixId");

            uri.AppendFormat("radio/stations/{0}", this.MixId);

        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // Starts from the standard paging parameters, and the quality filters are added after
            // them.
            var queryParams = this.GetPagingParams();

            if (this.SoundQuality != null)
            {
                //...Add a query string parameter for each requested quality level for mixes
                queryParams.AddRange(this.SoundQuality.Select(requiredQuality => new KeyValuePair<string, string>("quality", requiredQuality.ToString().ToLowerInvariant())));
            }
            return queryParams;
        }
        internal override Response<Mix> HandleRawResponse(Response<JObject> rawResponse)
        {
            return this.ItemResponseHandler(rawResponse, Mix.FromJTokenPrivate);
        }
    }
}
