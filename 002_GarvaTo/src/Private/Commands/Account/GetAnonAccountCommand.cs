/*
 * Builds the form parameters and the Basic authorization header for a token request that uses an
 * anonymous-account grant type, on top of GetAuthTokenCommand. BuildParams chooses one of two
 * parameter sets from Scopes. With no scopes it asks only to refresh the existing RefreshToken.
 * Otherwise it sends device and user identifiers read from Parameters. ConstructAuthHeader calls
 * BuildParams in header form and hashes the result, so the header and the parameters come from the
 * same properties, and those properties must be set before either is built.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Response;
using GarvaTo.Private.Types.Account;
using GarvaTo.Private.Types.AnonAccount;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;


namespace GarvaTo.Private.Commands.Account
{
    internal sealed class GetAnonAccountCommand : GetAuthTokenCommand
    {

        #region Request properties

        internal string ConsumerKey { get; set; }
        /// <summary>
        /// Read only in the scoped branch of BuildParams, and it must be non-null there because
        /// each identifier is read from it without a check.
        /// </summary>
        internal AnonUserRequestParameters Parameters { get; set; }
        internal Scope Scopes { get; set; }
        /// <summary>
        /// Null leaves anonpostmerge out of the parameters; a value is sent lowercased as "true" or
        /// "false".
        /// </summary>
        internal bool? AllowPostMergeUsage { get; set; }

        #endregion

        #region GetAuthTokenCommand

        internal override string GrantType
        {
            get { return "urn:nokia:ent:oauth:grant-type:anonid"; }
        }

        internal override string BuildParams(bool forHeader)
        {
            List<KeyValuePair<string, string>> paramValues;
            // Scope.None selects a pure refresh request. grant_type becomes GrantTypeRefreshToken
            // and the only other entry carries RefreshToken, so Parameters, Nonce and
            // AllowPostMergeUsage are ignored.
            if (Scopes == Scope.None)
            {
                paramValues = new List<KeyValuePair<string, string>>
        {
          this.CreateGrantTypeParam(isRefresh: true),
          this.CreateRefreshTokenParam()
        };
            }
            else
            {
                // Keys in this list run in alphabetical order; the optional refresh token and
                // anonpostmerge entries are appended after them.
                paramValues = new List<KeyValuePair<string, string>>
        {
          new KeyValuePair<string, string>("deviceid", this.Parameters.DeviceId),
          this.CreateGrantTypeParam(isRefresh: false),
          new KeyValuePair<string, string>("hardwareid", this.Parameters.HardwareId),
           new KeyValuePair<string, string>("imsihash", this.Parameters.ImsiHash),
          new KeyValuePair<string, string>("mcc", this.Parameters.Mcc),
          new KeyValuePair<string, string>("method", "post"),
          new KeyValuePair<string, string>("nonce", this.Nonce),
          new KeyValuePair<string, string>("scope", this.Scopes.AsStringParam()),
          new KeyValuePair<string, string>("useropaqueid", this.Parameters.UserOpaqueId),
          new KeyValuePair<string, string>("wpappid", this.Parameters.WindowsPhoneProductId)
        };
                // In the scoped branch the refresh token is optional and is left out when it is
                // null or empty.
                if(!string.IsNullOrEmpty(RefreshToken))
                    paramValues.Add(CreateRefreshTokenParam());
                if(AllowPostMergeUsage.HasValue)
                    paramValues.Add(new KeyValuePair<string, string>("anonpostmerge", AllowPostMergeUsage.Value.ToString().ToLowerInvariant()));
            }

            return ConvertParamsToString(paramValues, forHeader);
        }

        internal override string ConstructAuthHeader()
        {
            // The consumer key is joined by a colon to the hash of the header form of the
            // parameters, then UTF-8 and Base64 encoded; a key "k" with hash "h" gives "k:h",
            // which becomes "Basic azpo".
            var authorizationHeaderValue = ConsumerKey + ":" + OAuth2.HashForTokenAuthentication(BuildParams(forHeader: true));
            return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authorizationHeaderValue));
        }

        private KeyValuePair<string, string> CreateRefreshTokenParam()
        {
            // The entry's key is the GrantTypeRefreshToken constant itself, and its value is
            // RefreshToken.
            return new KeyValuePair<string, string>(GrantTypeRefreshToken, this.RefreshToken);
        }

        private KeyValuePair<string, string> CreateGrantTypeParam(bool isRefresh)
        {
            return new KeyValuePair<string, string>("grant_type", isRefresh ? GrantTypeRefreshToken : GrantType);
        }

        #endregion
    }
}
