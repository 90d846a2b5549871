/*
 * Creates a sharing link for a user by POSTing a linkdata JSON document to users/{UserId}/links/.
 * The body carries a fixed type of "linkdata", the seeds written by SeedCollection.WriteTo and,
 * when ProductId has non-whitespace text, a product object holding that ID. One optional query
 * parameter is built from ClientDevKey and ClientDevValue. Only a 201 Created response with a
 * valid content type yields a GetSharingLinkResponse; every other outcome goes to the item error
 * handler.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Sharing;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands
{
    internal sealed class GetSharingLinkCommand : JsonMusicClientCommand<Response<GetSharingLinkResponse>>
    {
        /// <summary>
        /// Returned by the ContentType override, so every request from this command is labelled as
        /// linkdata.
        /// </summary>
        internal const string ExpectedRequestContentType = "application/vnd.nokia.ent.linkdata+json";

        /// <summary>
        /// Artists, album, song and locations to add to sharing link
        /// </summary>
        public SeedCollection Seeds { get; set; }

        /// <summary>
        /// Product id added to sharing link eg in gigs - so it can be added to the mycollection
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// Optional query string value, sent together with ClientDevKey
        /// </summary>
        public string ClientDevValue { get; set; }

        /// <summary>
        /// Optional query string key, sent together with ClientDevValue
        /// </summary>
        public string ClientDevKey { get; set; }

        internal override string ContentType
        {
            get { return ExpectedRequestContentType; }
        }
        
        internal override HttpMethod HttpMethod
        {
            get
            {
                return HttpMethod.Post;
            }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.AppendFormat("users/{0}/links/", UserId);
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // The pair is used as the parameter's name and value, and is sent only when both are
            // non-empty; if either is missing, null is returned and no query parameters are added.
            if (!string.IsNullOrEmpty(ClientDevKey) && !string.IsNullOrEmpty(ClientDevValue))
            {
                return new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>(ClientDevKey, ClientDevValue)
                };
            }

            return null;
        }

        internal override string BuildRequestBody()
        {
            var jObject = new JObject();
            // The type field is written first, and the seeds are written into this same object
            // next to it.
            jObject.Add("type", new JValue("linkdata"));
            Seeds.WriteTo(jObject, true);
            if(!string.IsNullOrWhiteSpace(ProductId))
                jObject.Add("product", new JObject {{ParamId, new JValue(ProductId)}});
            return jObject.ToString(Newtonsoft.Json.Formatting.None);
        }

        internal override Response<GetSharingLinkResponse> HandleRawResponse(Response<JObject> rawResponse)
        {
            // If 201 (Created), then return the link.
            if (rawResponse.Succeeded)
            {
                // Other success codes such as 200 are not accepted here, and a 201 with an
                // unexpected content type also falls through to the error handler.
                if (rawResponse.StatusCode == HttpStatusCode.Created)
                {
                    if (IsValidContentType(rawResponse))
                    {
                        return new Response<GetSharingLinkResponse>(rawResponse.StatusCode,
                            GetSharingLinkResponse.FromJToken(rawResponse.Result), RequestId);
                    }
                }
            }

            return ItemErrorResponseHandler<GetSharingLinkResponse>(rawResponse);
        }
    }
}
