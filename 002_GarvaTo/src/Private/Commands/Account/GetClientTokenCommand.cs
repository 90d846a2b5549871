/*
 * Builds the parameters and the Basic authorization header for a client_credentials token request.
 * BuildParams accepts Scopes only when they include WriteUserHistory or PlayMix, and it sends
 * grant_type and scope. ConstructAuthHeader hashes no parameters, so the header depends only on
 * ConsumerKey.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Types;

namespace GarvaTo.Private.Commands.Account
{
    internal sealed class GetClientTokenCommand : GetAuthTokenCommand
    {
        #region Properties

        internal string ConsumerKey { get; set; }
        internal Scope Scopes { get; set; }

        #endregion

        #region GetAuthTokenCommand

        internal override string GrantType 
        {
            get { return "client_credentials"; }
        }

        internal override string BuildParams(bool forHeader)
        {
            List<KeyValuePair<string, string>> paramValues;
            // Either flag is enough. Any other combination throws NotSupportedException naming the
            // scopes, before any parameter string is built.
            if (Scopes.HasFlag(Scope.WriteUserHistory) ||
                Scopes.HasFlag(Scope.PlayMix))
            {
                paramValues = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("grant_type", GrantType),
                    new KeyValuePair<string, string>("scope", Scopes.AsStringParam()),
                };
            }
            else
            {
                throw new NotSupportedException(string.Format("The scopes provided ({0}) are not supported by this command", Scopes));
            }

            return ConvertParamsToString(paramValues, forHeader);
        }

        internal override string ConstructAuthHeader()
        {
            // Unlike the anonymous-account command, null is passed to the hash instead of the
            // built parameters.
            var authorizationHeaderValue = ConsumerKey + ":" + OAuth2.HashForTokenAuthentication(null);
            return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authorizationHeaderValue));
        }

        #endregion
    }
}
