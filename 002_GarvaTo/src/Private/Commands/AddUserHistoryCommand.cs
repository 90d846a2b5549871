using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Extensions;
using GarvaTo.Private.SystemInterface;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands
{
    /// <summary>
    /// Add User History
    /// </summary>
    internal sealed class AddUserHistoryCommand : JsonMusicClientCommand<Response>
    {
        /// <summary>
        /// Version segment for the history endpoint. It is returned through BaseApiVersion in place
        /// of the base value.
        /// </summary>
        internal const string ApiVersion = "2.x/";

        /// <summary>
        /// The user history event collection
        /// </summary>
        public IEnumerable<UserEvent> UserHistories { get; set; }

        internal override HttpMethod HttpMethod
        {
            get { return HttpMethod.Post; }
        }

        internal override string ContentType
        {
            get { return "application/vnd.nokia.ent.usereventlist+json"; }
        }

        internal override string BaseApiUri
        {
            // Sends the request to the history host by swapping "sapi.ent" in the base URI. If the
            // base URI lacks that text, it is left unchanged.
            get { return base.BaseApiUri.Replace("sapi.ent", "history.ent"); }
        }

        internal override string BaseApiVersion
        {
            get { return ApiVersion; }
        }

        internal override bool GzipRequestBody
        {
            get { return true; }
        }

        internal override bool RequiresCountryCode
        {
            get { return false; }
        }

        /// <summary>
        /// An empty UserId falls back to the "-" path segment instead of throwing.
        /// </summary>
        internal override void AppendUriPath(StringBuilder uri)
        {
            if (string.IsNullOrEmpty(this.UserId))
            {
                // If no UserId is provided the 'self' URI will be used
                uri.Append("users/-/history/");
            }
            else
            {
                uri.AppendFormat("users/{0}/history/", this.UserId);
            }
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // Starts from the base query parameters, so any defaults the base adds are kept.
            var queryParams = base.BuildQueryStringParams();

            if (this.UserHistories != null)
            {
                // SessionID only needs to be provided in the first user history in each request
                var sessionId = (from ue in this.UserHistories
                                 select ue.SessionId).FirstOrDefault();

                if (!string.IsNullOrEmpty(sessionId))
                {
                    queryParams.Add(new KeyValuePair<string, string>("sessionid", sessionId));
                }
            }
            
            return queryParams;
        }

        internal override string BuildRequestBody()
        {
            // An empty sequence is rejected as well as null, so the service never gets an empty
            // items array.
            if (this.UserHistories == null || !this.UserHistories.Any())
            {
                throw new ArgumentNullException("UserHistories", "A user history list must be supplied");
            }

            // Every event is checked before any JSON is built, so one bad event fails the whole
            // request.
            foreach (var userHistory in this.UserHistories)
            {
                if (string.IsNullOrEmpty(userHistory.DeviceId))
                {
                    throw new ArgumentNullException("DeviceId", "A device ID must be supplied");
                }

                // An Action of zero counts as unset.
                if (userHistory.Action == 0)
                {
                    throw new ArgumentNullException("Action", "An action must be supplied");
                }
            }
            
            var jObject = new JObject();
            // Each event is written in its full (not minimal) form. The JSON is written without
            // indentation before the body is gzipped.
            jObject.Add(ArrayNameItems, new JArray(this.UserHistories.Select(x => x.ToJToken(minimalJson: false))));
            
            return jObject.ToString(Newtonsoft.Json.Formatting.None);
        }

        internal override Response HandleRawResponse(Response<JObject> rawResponse)
        {
            if (rawResponse.Succeeded)
            {
                if (rawResponse.StatusCode == HttpStatusCode.Accepted ||
                    rawResponse.StatusCode == HttpStatusCode.BadRequest)
                {
                    // The service will respond with '202 Accepted' if the bulk user history
                    // collection was accepted or '400 Bad Request' if the bulk user history
                    // collection was rejected.
                    // We will treat a 400 response as a successful response because the format
                    // of the request was correct but an issue in the service has caused the
                    // user history to not be recorded.
                    return new Response(rawResponse.StatusCode, RequestId);
                }
            }
            return ErrorResponseHandler(rawResponse);
        }
    }
}
