using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Internal.Response;
using GarvaTo.Private.Types.Account;

namespace GarvaTo.Private.Commands.Account
{
    /// <summary>
    /// Sends an authorization request made through a hidden web view to the GarvaTo authorization server.
    /// Normally such requests are made indirectly by redirecting the foreground web view, this command
    /// allows the authorization request to be completed directly, rather than going through a web view.
    /// </summary>
    internal sealed class CompleteAuthorizationCommand : RawMusicClientCommand<Response<CompleteAuthorisationResponse>>
    {
        private Uri _responseUri;

        #region Request properties

        public string State { get; set; }

        public string Token { get; set; }

        public string Code { get; set; }

        public string Provider { get; set; }

        public bool IsRedirected { get; set; }

        #endregion

        #region Overrides of MusicClientCommand.

        /// <summary>
        /// Sent to the secure base URI without the usual required query parameters or country code.
        /// </summary>
        public override bool IncludeRequiredQueryParameters
        {
            get { return false; }
        }

        /// <summary>
        /// Redirects are not followed, so the Location header of the redirect reply stays available
        /// and holds the authorization result.
        /// </summary>
        internal override bool FollowHttpRedirects
        {
            get { return false; }
        }

        internal override bool RequiresCountryCode
        {
            get { return false; }
        }

        internal override string BaseApiUri
        {
            get { return DefaultSecureBaseApiUri; }
        }

        /// <summary>
        /// When there is no Location header, _responseUri stays null and that null is what
        /// HandleRawResponse parses.
        /// </summary>
        public override void SetAdditionalResponseInfo(ResponseInfo responseInfo)
        {
            //Get a handle on the URL out of the forwarded call - The request URI is not set correctly
            if (responseInfo.Headers.ContainsKey("Location"))
                _responseUri = new Uri(responseInfo.Headers["Location"].First());
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            if (string.IsNullOrEmpty(Provider))
            {
                throw new ArgumentException("Provider must be set.");
            }

            uri.AppendFormat("authorize/providers/{0}/complete", Provider);
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            var queryStringParams = new List<KeyValuePair<string, string>>();
            // State is mandatory, and at least one of Token or Code must be present; both may be
            // sent.
            if (string.IsNullOrEmpty(State) || (string.IsNullOrEmpty(Token) && string.IsNullOrEmpty(Code)))
            {
                throw new NotSupportedException("The Token or Code with Scope must be provided");
            }

            queryStringParams.Add(new KeyValuePair<string, string>("state", State));
            if(!string.IsNullOrEmpty(Token))
                queryStringParams.Add(new KeyValuePair<string, string>("token", Token));
            if (!string.IsNullOrEmpty(Code))
                queryStringParams.Add(new KeyValuePair<string, string>("code", Code));
            queryStringParams.Add(new KeyValuePair<string, string>("redirected", IsRedirected.ToString().ToLowerInvariant()));
            return queryStringParams;
        }

        /// <summary>
        /// The result comes from the redirect Location URL, not from the response body.
        /// </summary>
        internal override Response<CompleteAuthorisationResponse> HandleRawResponse(Response<string> rawResponse)
        {
            var result = CompleteAuthorisationResponse.ParseUrl(_responseUri);
            return new Response<CompleteAuthorisationResponse>(rawResponse.StatusCode, result, rawResponse.RequestId, rawResponse.FoundGarvaToHeader);
        }

        #endregion
    }
}
