using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Internal;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Collection
{
    /// <summary>
    /// A private command to get the details for a list of media IDs.
    /// </summary>
    internal sealed class GetCatalogueItemsCommand : JsonMusicClientCommand<ListResponse<MusicItem>>
    {
        /// <summary>
        /// List of media IDs.
        /// </summary>
        public string[] EntityIds { get; set; }

        /// <summary>
        /// The view mode to return details for.
        /// </summary>
        public string View { get; set; }

        internal override HttpMethod HttpMethod { get { return HttpMethod.Post; } }

        internal override string ContentType { get { return ContentTypeJson; } }

        internal override void AppendUriPath(StringBuilder uri)
        {
            // The path is the items array name itself.
            uri.AppendFormat(ArrayNameItems);
        }

        /// <summary>
        /// Builds the source data for the POST request as a string.
        /// </summary>
        /// <returns>The POST Request as a string.</returns>
        internal override string BuildRequestBody()
        {
            var postDataObj = new JObject();
            // The array initializer spreads EntityIds into the ids array as separate values.
            postDataObj.Add("ids", new JArray
            {
                EntityIds
            });

            // View is sent only when set, so the server default applies otherwise.
            if (!string.IsNullOrEmpty(View))
            {
                postDataObj.Add("view", View);
            }

            return postDataObj.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// Handles the raw response.
        /// </summary>
        /// <param name="rawResponse">The raw response.</param>
        /// <returns>The raw response + media items.</returns>
        internal override ListResponse<MusicItem> HandleRawResponse(Response<JObject> rawResponse)
        {
            // Each item is parsed into its concrete music type.
            return ListItemResponseHandler(rawResponse, ArrayNameItems, MusicItemParser.CreateItem);
        }
    }
}
