using System;
using System.Collections.Generic;
using System.Globalization;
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
    /// Gets a list of gigs if at least one argurment (other than location and total count) is provided
    /// If no other arguments are provided, default behaviour is to return the gigs "near me".
    /// </summary>
    internal sealed class GetGigsCommand : JsonMusicClientCommand<ListResponse<Gig>>
    {
        /// <summary>
        /// The location to recommend gigs for.
        /// </summary>
        public Location Location { get; set; }

        /// <summary>
        /// Specifies the total number of gigs to return.
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// A general search. Either a gig free text search or, if an ArtistId or VenueId is supplied, refine the further
        /// </summary>
        public string SearchQuery { get; set; }

        /// <summary>
        /// Artist name, used to return a list of gigs where the name matches one of the artist in the lineup
        /// </summary>
        public string ArtistName { get; set; }

        /// <summary>
        /// An artist ID, used to return gigs for the artist.
        /// </summary>
        public string ArtistId { get; set; }

        /// <summary>
        /// A venue ID, used to return gigs for the venue.
        /// </summary>
        public string VenueId { get; set; }

        /// <summary>
        /// Flag that tells it to filter by location, even if there is an artist ID etc.
        /// </summary>
        public bool FilterByLocation { get; set; }

        /// <summary>
        /// Start date of events to return, <c>null</c> will return the default, to now.
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// End date of events to return, <c>null</c> will return default, to one month from now.
        /// </summary>
        public DateTime? EndDate { get; set; }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.AppendFormat("events/recommendations/");
        }

        /// <summary>
        /// An empty dictionary means this service gets no extra request headers.
        /// </summary>
        internal override Task<Dictionary<string, string>> BuildRequestHeadersAsync()
        {
            // No additional request headers are sent for this service
            return Task.FromResult(new Dictionary<string, string>());
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // Zero or a negative count throws before any request is built.
            if (TotalCount <= 0)
            {
                throw new ArgumentNullException("TotalCount", "TotalCount must be > 0");
            }

            var queryParams = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(ParamLocation, Location.ToString()),
                new KeyValuePair<string, string>(PagingItemsPerPage, TotalCount.ToString())
            };


            // Only one search criterion is sent. The order of preference is query, then artist
            // name, then artist ID, then venue ID, and later ones are ignored when an earlier one
            // is set.
            if (!string.IsNullOrEmpty(SearchQuery))
            {
                queryParams.Add("q", SearchQuery);
            }
            else if (!string.IsNullOrEmpty(ArtistName))
            {
                queryParams.Add("artist", ArtistName);
            }
            else if (!string.IsNullOrEmpty(ArtistId))
            {
                // A start index of "0" is added only for the artist-ID and venue-ID searches.
                queryParams.Add(PagingStartIndex, "0");
                queryParams.Add("creatorid", ArtistId);
            }
            else if (!string.IsNullOrEmpty(VenueId))
            {
                queryParams.Add(PagingStartIndex, "0");
                queryParams.Add("venueid", VenueId);
            }

            // Adds filterby with the location parameter's name as its value, to keep location
            // filtering when another criterion is given.
            if (FilterByLocation)
            {
                queryParams.Add("filterby", ParamLocation);
            }

            if (StartDate != null)
            {
                // Dates go out as yyyy-MM-dd in the Gregorian calendar, for example 2 March 2014
                // becomes "2014-03-02". The time of day is dropped.
                queryParams.Add("startdate", StartDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }

            if (EndDate != null)
            {
                queryParams.Add("enddate", EndDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }

            return queryParams;
        }

        internal override ListResponse<Gig> HandleRawResponse(Response<JObject> rawResponse)
        {
            return ListItemResponseHandler(rawResponse, ArrayNameItems, Gig.FromJToken);
        }
    }
}
