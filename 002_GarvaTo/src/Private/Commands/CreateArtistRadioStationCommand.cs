using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands
{
    /// <summary>
    /// Returns information about a specific radio station when a list of artist names is provided.
    /// </summary>
    internal class CreateArtistRadioStationCommand:JsonMusicClientCommand<Response<Mix>>
    {
        /// <summary>
        /// List of artist names to generate radio station
        /// </summary>
        public List<string> ArtistNames { get; set; }

        /// <summary>
        /// Required sound quality of station, if this is null all results will be returned from
        /// service.
        /// </summary>
        public List<SoundQuality> SoundQuality { get; set; } 

        /// <summary>
        /// Uses the fixed "radio/" path. The artist seeds go in the query string.
        /// </summary>
        internal override void AppendUriPath( StringBuilder uri )
        {
            uri.AppendFormat( "radio/" );
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // The check runs while the query is built, so a missing artist list throws before any
            // request is sent.
            if( ArtistNames == null || ArtistNames.Count <= 0 )
            {
                throw new ArgumentNullException( "ArtistNames", "You must set at least one Artist Name" );
            }

            // The start index is always "1", so only the first page is asked for. ItemsPerPage
            // uses the current culture here.
            var queryParams = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>( PagingStartIndex, "1" ),
                new KeyValuePair<string, string>( PagingItemsPerPage, ItemsPerPage.ToString() )
            };


            // Each artist name becomes a separate repeated "artist" parameter.
            queryParams.AddRange( ArtistNames.Select( artist => new KeyValuePair<string, string>( "artist", artist ) ) );

            if( SoundQuality != null )
            {
                // Quality values are the enum names in lower case. A null list means no quality
                // filter.
                queryParams.AddRange( SoundQuality.Select( requiredQuality => new KeyValuePair<string, string>("quality", requiredQuality.ToString().ToLowerInvariant())));
            }

            return queryParams;
        }

        internal override Response<Mix> HandleRawResponse( Response<JObject> rawResponse )
        {
            return ItemResponseHandler( rawResponse, Mix.FromJTokenPrivate );
        }
    }
}
