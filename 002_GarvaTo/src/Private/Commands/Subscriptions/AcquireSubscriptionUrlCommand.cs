/*
 * Requests a subscription purchase for a user by POSTing to users/{UserId}/subscriptions/ on API
 * version 2.x, and parses the reply into an AcquireSubscriptionUrl. Unlike
 * AcquireSubscriptionCommand, it takes the territory from its own Territory property. It also
 * requires session, device and package ids. Failed replies are turned into null instead of an
 * error response.
 */
using GarvaTo.Commands;
using GarvaTo.Private.Types.Account;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Net.Http;
using System.Text;

namespace GarvaTo.Private.Commands.Subscriptions
{
    internal class AcquireSubscriptionUrlCommand : JsonMusicClientCommand<Response<AcquireSubscriptionUrl>>
    {
        internal const string ApiVersion = "2.x/";

        public string OfferingId { get; set; }
        /// <summary>
        /// Written into the body as it stands, even when null. Since RequiresCountryCode is false,
        /// this is the only territory the request carries.
        /// </summary>
        public string Territory { get; set; }
        public string Mnc { get; set; }
        public string SessionId { get; set; }
        public string DeviceId { get; set; }
        public Platform Platform { get; set; }
        public string PackageId { get; set; }

        internal override HttpMethod HttpMethod
        {
            get
            {
                return HttpMethod.Post;
            }
        }

        internal override bool RequiresCountryCode
        {
            get
            {
                return false;
            }
        }

        internal override string ContentType
        {
            get
            {
                return "application/vnd.garvato.acquiresubscription+json";
            }
        }

        internal override string BaseApiVersion
        {
            get
            {
                return ApiVersion;
            }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                throw new ArgumentException("UserId must be set.");
            }

            uri.AppendFormat(CultureInfo.InvariantCulture, "users/{0}/subscriptions/", UserId);
        }

        /// <summary>
        /// The required ids are checked in order and the first missing one throws. For example, if
        /// both SessionId and DeviceId are missing, the exception names Session Id.
        /// </summary>
        internal override string BuildRequestBody()
        {
            if (string.IsNullOrEmpty(OfferingId))
            {
                throw new ArgumentException("Offering Id must be set");
            }

            if (string.IsNullOrEmpty(SessionId))
            {
                throw new ArgumentException("Session Id must be set");
            }

            if (string.IsNullOrEmpty(DeviceId))
            {
                throw new ArgumentException("Device Id must be set");
            }

            if (string.IsNullOrEmpty(PackageId))
            {
                throw new ArgumentException("Package Id must be set");
            }

            // Every property here is unconditional. Platform is sent as its lower-cased enum name.
            var request = new JObject(
            new JProperty("type", "acquiresubscription"),
            new JProperty("platform", Platform.ToString().ToLowerInvariant()),
            new JProperty("offeringid", OfferingId),
            new JProperty("territory", Territory),
            new JProperty("sessionid", SessionId),
            new JProperty("deviceid", DeviceId),
            new JProperty("packageid", PackageId));

            // Mnc is the only optional field; this body has no mcc, flow or free trial properties.
            if (!string.IsNullOrEmpty(Mnc))
            {
                request.Add(new JProperty("mnc", Mnc));
            }

            // Default ToString output, which is indented JSON.
            return request.ToString();
        }

        internal override Response<AcquireSubscriptionUrl> HandleRawResponse(Response<JObject> rawResponse)
        {
            var response = ItemResponseHandler(rawResponse, AcquireSubscriptionUrl.FromJToken);
            // Any failure becomes a null return, so callers must test for null, and the status
            // code and error details of the failed reply are not passed on.
            if (!response.Succeeded)
            {
                return null;
            }

            return response;
        }
    }
}
