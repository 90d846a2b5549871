/*
 * Asks for playback links for a set of media ids with a POST. The compact JSON body holds the
 * territory, the service profiles derived from Quality, and one object per id under the items
 * array. A succeeded 200 is parsed into a MediaLinksResponse, without passing on a raw body as the
 * homescreen commands do. Other replies go to the item error handler. Ids must be non-null before
 * the body is built.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using GarvaTo.Commands;
using GarvaTo.Private.Types.Media;

namespace GarvaTo.Private.Commands.Media
{
    /// <summary>
    /// Gets redirect URIs for a number of media songs (a playback manifests).
    /// </summary>
    internal sealed class GetMediaLinksCommand : JsonMusicClientCommand<Response<MediaLinksResponse>>
    {
        /// <summary>
        /// Gets or sets the requested sound quality profile.
        /// </summary>
        public SoundQuality Quality
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ids of media songs to include in the playback manifest.
        /// </summary>
        public string[] Ids
        {
            get;
            set;
        }

        internal override bool RequiresCountryCode
        {
            get
            {
                return false;
            }
        }

        internal override HttpMethod HttpMethod
        {
            get
            {
                return HttpMethod.Post;
            }
        }

        internal override string ContentType
        {
            get
            {
                // A vendor media type is sent here instead of ContentTypeJson.
                return "application/vnd.garvato.mediarequest+json";
            }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.Append("media");
        }

        internal override string BuildRequestBody()
        {
            var body = new JObject();
            body.Add("territory", ClientSettings.CountryCode);
            // Quality is expanded through ToServiceProfiles into a sequence of strings, and each
            // one becomes a JSON string in the profiles array.
            body.Add("profiles",
                new JArray(Quality.ToServiceProfiles().Select(p => new JValue(p))));
            // Each id becomes an object keyed by ParamId, so Ids {"a","b"} gives
            // [{ParamId:"a"},{ParamId:"b"}] under ArrayNameItems. A null Ids makes Select throw.
            body.Add(ArrayNameItems, new JArray(Ids.Select(id => new JObject(new JProperty(ParamId, id)))));

            return body.ToString(Formatting.None);
        }

        internal override Response<MediaLinksResponse> HandleRawResponse(Response<JObject> rawResponse)
        {
            // No HasValue check is needed, because comparing a null StatusCode with OK is simply
            // false.
            if (rawResponse.Succeeded && rawResponse.StatusCode == HttpStatusCode.OK)
            {
                return new Response<MediaLinksResponse>(
                    rawResponse.StatusCode,
                    MediaLinksResponse.FromJToken(rawResponse.Result, ClientSettings),
                    RequestId);
            }

            return ItemErrorResponseHandler<MediaLinksResponse>(rawResponse);
        }
    }
}
