using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Commands
{
    /// <summary>
    /// Base of the commands that ask the service's token endpoint for an OAuth2 token.
    /// </summary>
    internal abstract class GetAuthTokenCommand : JsonMusicClientCommand<Response<TokenResponse>>
    {
        /// <summary>
        /// The refresh grant type; also the name of the refresh token parameter.
        /// </summary>
        internal const string GrantTypeRefreshToken = "refresh_token";

        protected GetAuthTokenCommand()
        {
            this.Nonce = Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Gets or sets the one-time value sent with the request.
        /// </summary>
        internal string Nonce { get; set; }

        /// <summary>
        /// Gets or sets the refresh token to send.
        /// </summary>
        internal string RefreshToken { get; set; }

        internal abstract string GrantType { get; }

        internal override HttpMethod HttpMethod
        {
            get { return HttpMethod.Post; }
        }

        internal override string ContentType
        {
            get { return "application/x-www-form-urlencoded"; }
        }

        internal override bool RequiresCountryCode
        {
            get { return false; }
        }

        internal override string BaseApiUri
        {
            get { return this.DefaultSecureBaseApiUri; }
        }

        /// <summary>
        /// The parameters of the request; escaped for the body, as they are for the header's hash.
        /// </summary>
        internal abstract string BuildParams(bool forHeader);

        internal abstract string ConstructAuthHeader();

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.Append("token/");
        }

        internal override string BuildRequestBody()
        {
            return this.BuildParams(false);
        }

        internal override Task<Dictionary<string, string>> BuildRequestHeadersAsync()
        {
            return Task.FromResult(new Dictionary<string, string>
            {
                { "Accept", ContentTypeJson },
                { "Authorization", this.ConstructAuthHeader() }
            });
        }

        /// <summary>
        /// Joins the pairs as key=value with '&amp;'; values are escaped for the body and left as they are for the header.
        /// </summary>
        internal string ConvertParamsToString(List<KeyValuePair<string, string>> paramValues, bool forHeader)
        {
            return string.Join("&", paramValues.Select(p => p.Key + "=" + (forHeader ? p.Value : Uri.EscapeDataString(p.Value ?? string.Empty))));
        }

        internal override Response<TokenResponse> HandleRawResponse(Response<JObject> rawResponse)
        {
            return this.ItemResponseHandler(rawResponse, TokenResponse.FromJToken);
        }
    }
}
