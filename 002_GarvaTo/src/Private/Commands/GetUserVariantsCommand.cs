/*
 * Fetches the user's variants at users/{UserId}/variants, optionally with a device id, and returns
 * them as a list of string key-value pairs. HandleRawResponse maps NotFound to an empty list and
 * passes other failures to the shared error handler. ParseJToken flattens the variants object into
 * the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Internal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands
{
    internal class GetUserVariantsCommand : JsonMusicClientCommand<Response<List<KeyValuePair<string ,string>>>>
    {
        public string DeviceId { get; set; }

        internal override bool RequiresCountryCode
        {
            get { return false; }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.AppendFormat("users/{0}/variants", UserId);
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            var queryStringParams = new List<KeyValuePair<string, string>>();
            queryStringParams.AddIfNotNull("deviceid", DeviceId);
            return queryStringParams;
        }

        internal override Response<List<KeyValuePair<string, string>>> HandleRawResponse(Response<JObject> rawResponse)
        {
            if (rawResponse.Succeeded)
            {
                switch (rawResponse.StatusCode)
                {
                    case HttpStatusCode.OK:
                        var value = ParseJToken(rawResponse.Result);
                        return new Response<List<KeyValuePair<string, string>>>(rawResponse.StatusCode, value, RequestId);
                    // NotFound is treated as a user with no variants. It gives an empty list that
                    // carries the NotFound status instead of an error response.
                    case HttpStatusCode.NotFound:
                        return new Response<List<KeyValuePair<string, string>>>(rawResponse.StatusCode, new List<KeyValuePair<string, string>>(), RequestId);
                }
            }
            return ItemErrorResponseHandler<List<KeyValuePair<string, string>>>(rawResponse);
        }

        /// <summary>
        /// Returns an empty list when the body is null or has no variants member. Otherwise the
        /// variants object is read as string keys and values, so {"variants":{"a":"1","b":"2"}}
        /// gives the pairs (a,1) and (b,2).
        /// </summary>
        private static List<KeyValuePair<string, string>> ParseJToken(JObject token)
        {
            var results = new List<KeyValuePair<string, string>>();
            if (token != null)
            {
                var variantToken = token.SelectToken("variants");
                if (variantToken != null)
                {
                    results = JsonConvert.DeserializeObject<Dictionary<string, string>>(variantToken.ToString()).ToList();
                }
            }
            return results;
        }
    }
}
