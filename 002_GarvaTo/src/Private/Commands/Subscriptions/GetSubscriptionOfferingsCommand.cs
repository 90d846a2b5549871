/*
 * Builds the request for subscription offerings and turns its JSON reply into a
 * Response<PremiumOfferings>. The path is "subscriptions/", and the query string comes from the
 * carrier codes, the free-trial flag and the subscription type. A 200 reply with a valid content
 * type is parsed by PremiumOfferings.FromJToken. A 404 reply that still carries a body becomes an
 * empty offerings object. Any other outcome goes to ItemErrorResponseHandler.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Account;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Subscriptions
{
    internal class GetSubscriptionOfferingsCommand : JsonMusicClientCommand<Response<PremiumOfferings>>
    {
        public string Mnc { get; set; }

        public string Mcc { get; set; }

        public bool FreeTrialsOnly { get; set; }

        public SubscriptionType Type { get; set; }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.Append("subscriptions/");
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            var parameters = new List<KeyValuePair<string, string>>();

            // mcc and mnc are sent only as a pair: if either is null or empty, neither is added.
            if (!string.IsNullOrEmpty(Mnc) && !string.IsNullOrEmpty(Mcc))
            {
                parameters.Add(new KeyValuePair<string, string>("mcc", Mcc));
                parameters.Add(new KeyValuePair<string, string>("mnc", Mnc));
            }

            // The flag is left out when false, so freetrialsonly only ever appears with the value
            // "true".
            if (FreeTrialsOnly)
            {
                parameters.Add(new KeyValuePair<string, string>("freetrialsonly", FreeTrialsOnly.ToString().ToLowerInvariant()));
            }

            // The type is always sent as the lowercased enum name, for example "unknown" for
            // SubscriptionType.Unknown.
            parameters.Add(new KeyValuePair<string, string>("type", Type.ToString().ToLowerInvariant()));
            return parameters;
        }

        internal override Response<PremiumOfferings> HandleRawResponse(Response<JObject> rawResponse)
        {
            if (rawResponse.Succeeded && rawResponse.StatusCode.HasValue)
            {
                switch (rawResponse.StatusCode.Value)
                {
                    case HttpStatusCode.OK:
                        if (IsValidContentType(rawResponse))
                        {
                            // The result goes in the third constructor slot here, after a null
                            // content type, unlike the other responses, which pass it second.
                            return new Response<PremiumOfferings>(rawResponse.StatusCode, null, PremiumOfferings.FromJToken(rawResponse.Result), RequestId, null, null);
                        }
                        break;

                    case HttpStatusCode.NotFound:
                        // A 404 with a body is returned as an offerings object with an empty list,
                        // not as an error; a 404 without a body falls through to the error
                        // handler.
                        if (rawResponse.Result != null)
                        {
                            return new Response<PremiumOfferings>(rawResponse.StatusCode, new PremiumOfferings(), RequestId, null, null);
                        }
                        break;
                }
            }

            return ItemErrorResponseHandler<PremiumOfferings>(rawResponse);
        }
    }
}
