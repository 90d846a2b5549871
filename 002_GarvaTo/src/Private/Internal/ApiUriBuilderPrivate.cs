/*
 * Builds API request URLs from first-party settings: authorisation adds the passed settings'
 * client id as a token query parameter, while the country code always comes from the settings
 * stored at construction.
 */
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Request;
using GarvaTo.Network;
using GarvaTo.Private.Settings;

namespace GarvaTo.Private.Internal
{
    public sealed class ApiUriBuilderPrivate : ApiUriBuilder
    {
        private FirstPartyClientSettings _settings;

        public ApiUriBuilderPrivate(FirstPartyClientSettings settings)
        {
            _settings = settings;
        }

        protected override void AddAuthorisationParams(StringBuilder url, IMusicClientSettings settings)
        {
            // A null or empty client id throws before the URL is changed.
            if (string.IsNullOrEmpty(settings.ClientId))
            {
                throw new ApiCredentialsRequiredException();
            }
            url.AppendFormat("?token={0}", settings.ClientId);
        }

        protected override void AddCountryCode(StringBuilder url, MusicClientCommand command, string countryCode)
        {
            // The countryCode argument is ignored in favour of _settings.CountryCode.
            base.AddCountryCode(url, command, _settings.CountryCode);
        }
    }
}
