/*
 * Sends a PUT to users/{SourceUserId}/ that asks for the source account to be merged with the
 * account identified by DestinationAccountToken. The source account's token authorizes the call
 * through the headers, while the destination token travels in the JSON body. All three properties
 * must be set, and each missing one raises ArgumentException from the step that needs it. Only a
 * 202 Accepted reply counts as success.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using GarvaTo.Commands;
using GarvaTo.Internal.Response;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Account
{
    internal class MergeAccountsCommand : RawMusicClientCommand<Response>
    {
        #region properties

        public string SourceUserId { get; set; }
        public string SourceAccountToken { get; set; }
        public string DestinationAccountToken { get; set; }

        #endregion

        #region Overrides of RawMusicClientCommand

        internal override bool RequiresCountryCode
        {
            get { return false; }
        }

        internal override string ContentType
        {
            get { return "application/vnd.nokia.ent.accounttoken+json"; }
        }

        internal override HttpMethod HttpMethod
        {
            get { return HttpMethod.Put; }
        }

        /// <summary>
        /// Formatting.None produces compact JSON; when DestinationAccountToken is "abc" the body is
        /// {"token":"abc","tokentype":"Bearer","authorizer":"garvato"}.
        /// </summary>
        internal override string BuildRequestBody()
        {
            if (string.IsNullOrEmpty(DestinationAccountToken))
            {
                throw new ArgumentException("DestinationAccountToken must be set.");
            }

            var json = new JObject
            {
                new JProperty("token", this.DestinationAccountToken),
                new JProperty("tokentype", "Bearer"),
                new JProperty("authorizer", "garvato")
            };

            return json.ToString(Newtonsoft.Json.Formatting.None);
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            if (string.IsNullOrEmpty(this.SourceUserId))
            {
                throw new ArgumentException("SourceUserId must be set.");
            }

            uri.AppendFormat("users/{0}/", SourceUserId);
        }

        /// <summary>
        /// Authorization headers are built from SourceAccountToken, so the request acts as the
        /// source user named in the path.
        /// </summary>
        internal override async Task<System.Collections.Generic.Dictionary<string, string>> BuildRequestHeadersAsync()
        {
            if (string.IsNullOrEmpty(this.SourceAccountToken))
            {
                throw new ArgumentException("SourceAccountToken must be set.");
            }

            return await OAuth2.CreateHeadersAsync(SourceAccountToken);
        }

        internal override Response HandleRawResponse(Response<string> rawResponse)
        {
            // Both checks must pass. A succeeded reply with any other status, such as 200 or 204,
            // goes to ErrorResponseHandler. The success response carries only the status and
            // RequestId, with no body.
            if (rawResponse.Succeeded && rawResponse.StatusCode == HttpStatusCode.Accepted)
            {
                return new Response(rawResponse.StatusCode, this.RequestId);
            }

            return ErrorResponseHandler(rawResponse);
        }

        #endregion
    }
}
