using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Private.Internal;
using GarvaTo.Private.SystemInterface;
using GarvaTo.Private.Types.Gigs;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands
{
    /// <summary>
    /// Returns a specific gig, optionally for a given location.
    /// </summary>
    internal class GetSpecificGigCommand : JsonMusicClientCommand<Response<Gig>>
    {
        public string GigId
        {
            get;
            set;
        }

        public Location Location
        {
            get;
            set;
        }

        /// <summary>
        /// A null GigId leaves an empty segment, giving "events//".
        /// </summary>
        internal override  void AppendUriPath(StringBuilder uri)
        {
            uri.AppendFormat("events/{0}/", GigId);
        }

        internal override Task<Dictionary<string, string>> BuildRequestHeadersAsync()
        {
            // No additional request headers are sent for this service
            return Task.FromResult(new Dictionary<string, string>());
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // A null location, or one at 0,0, counts as "no location", and no query parameters are sent.
            if (Location == null || (Location.Latitude == 0 && Location.Longitude == 0))
            {
                return null;
            }

            var queryParams = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(ParamLocation, Location.ToString())
            };

            return queryParams;
        }

        internal override Response<Gig> HandleRawResponse(Response<JObject> rawResponse)
        {
            return ItemResponseHandler(rawResponse, Gig.FromJToken);
        }
    }
}
