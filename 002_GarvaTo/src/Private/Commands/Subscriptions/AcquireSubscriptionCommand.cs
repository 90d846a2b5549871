/*
 * Acquires a subscription for a user by POSTing a JSON body to users/{UserId}/subscriptions/ on
 * API version 2.x, without requiring a country code on the request. BuildRequestBody validates the
 * ids, then writes the required fields and whichever optional fields are set. HandleRawResponse
 * parses the reply and copies CurrentSubscriptionLength onto the result as
 * PreviousSubscriptionLength.
 */
using GarvaTo.Commands;
using GarvaTo.Types;
using GarvaTo.Private.Types.Account;
using GarvaTo.Private.Types.Payments;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Text;

namespace GarvaTo.Private.Commands.Subscriptions
{
    internal class AcquireSubscriptionCommand : JsonMusicClientCommand<Response<AcquireSubscriptionResponse>>
    {
        internal const string ApiVersion = "2.x/";

        public string OfferingId { get; set; }
        public Platform Platform { get; set; }
        public bool FreeTrial { get; set; }
        public string PackageId { get; set; }
        public string Mcc { get; set; }
        public string Mnc { get; set; }
        /// <summary>
        /// Never sent to the service; it is only copied onto the parsed result.
        /// </summary>
        public int CurrentSubscriptionLength { get; set; }
        public Flow Flow { get; set; }

        internal override HttpMethod HttpMethod
        {
            get
            {
                return HttpMethod.Post;
            }
        }

        /// <summary>
        /// The territory is written into the body from ClientSettings.CountryCode instead.
        /// </summary>
        internal override bool RequiresCountryCode
        {
            get
            {
                return false;
            }
        }

        internal override string BaseApiVersion
        {
            get
            {
                return ApiVersion;
            }
        }

        internal override string ContentType
        {
            get
            {
                return "application/vnd.garvato.acquiresubscription+json";
            }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            // Checked before the path is built, so a missing UserId throws ArgumentException
            // rather than producing an empty path segment.
            if (string.IsNullOrEmpty(UserId))
            {
                throw new ArgumentException("UserId must be set.");
            }

            uri.AppendFormat("users/{0}/subscriptions/", UserId);
        }

        internal override string BuildRequestBody()
        {
            if (string.IsNullOrEmpty(OfferingId))
            {
                throw new ArgumentException("Offering Id must be set");
            }

            // PackageId may be omitted only for a free trial. With FreeTrial false and no
            // PackageId, this throws; with FreeTrial true and no PackageId, packageid is simply
            // left out of the body.
            if (!FreeTrial && string.IsNullOrEmpty(PackageId))
            {
                throw new ArgumentException("Package Id must be set if not a free trial"); ;
            }

            // Enum names are lower-cased, so Platform, and Flow further down, go out as their
            // member names in lower case.
            JObject request = new JObject(
                new JProperty("type", "acquiresubscription"),
                new JProperty("territory", ClientSettings.CountryCode),
                new JProperty("platform", Platform.ToString().ToLowerInvariant()),
                new JProperty("offeringid", OfferingId));

            if (!string.IsNullOrEmpty(Mcc))
            {
                request.Add(new JProperty("mcc", Mcc));
            }

            // Flow.None means no flow property is written.
            if (Flow != Flow.None)
            {
                request.Add(new JProperty("flow", Flow.ToString().ToLowerInvariant()));
            }

            if (!string.IsNullOrEmpty(Mnc))
            {
                request.Add(new JProperty("mnc", Mnc));
            }

            // freetrial is written only when true; false is never sent.
            if (FreeTrial)
            {
                request.Add(new JProperty("freetrial", FreeTrial));
            }

            if (!string.IsNullOrEmpty(PackageId))
            {
                request.Add(new JProperty("packageid", PackageId));
            }

            // JToken.ToString without arguments produces indented JSON, unlike the compact bodies
            // of the radio commands.
            return request.ToString();
        }

        internal override Response<AcquireSubscriptionResponse> HandleRawResponse(Response<JObject> rawResponse)
        {
            // The length is copied only when parsing produced a result object.
            var response = ItemResponseHandler(rawResponse, AcquireSubscriptionResponse.FromDefaultJToken);
            if (response.Result != null)
            {
                response.Result.PreviousSubscriptionLength = CurrentSubscriptionLength;
            }

            return response;
        }
    }
}
