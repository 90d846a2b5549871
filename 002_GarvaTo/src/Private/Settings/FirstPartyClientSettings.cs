using GarvaTo.Internal;
using GarvaTo.Internal.Authorization;
using GarvaTo.Private.Commands.Inbox;

namespace GarvaTo.Private.Settings
{
    /// <summary>
    /// Defines default values used by various clients including main app, console app, and debug app
    /// </summary>
    public abstract class FirstPartyClientSettings : IMusicClientSettings
    {
        /// <summary>
        /// Backing field for Logger.
        /// </summary>
        private IClientLogger _logger;

        public abstract string UserAgent { get; }

        /// <summary>
        /// Gets or sets the API base URI string.
        /// </summary>
        public string ApiBaseUrl { get; set; }

        /// <summary>
        /// Gets or sets the secure API base URI string.
        /// </summary>
        public string SecureApiBaseUrl { get; set; }

        /// <summary>
        /// Gets or sets the ENT API client token.
        /// </summary>
        public string EntApiClientToken { get; set; }

        /// <summary>
        /// Gets the current country code.
        /// </summary>
        public string CountryCode
        {
            // Computed on every read, so a country change takes effect on the next call without
            // any caching.
            get { return GetCurrentCountryCode(); }
        }


        /// <summary>
        /// Gets the current language.
        /// </summary>
        public string Language
        {
            get { return GetCurrentLanguage(); }
        }

        /// <summary>
        /// Determines whether all API calls are "preview calls".  Useful in cases where app
        /// is not ready for official release.
        /// </summary>
        public bool IsPreview { get; set; }

        /// <summary>
        /// API key used for partner services.  Required for partner scenarios.
        /// </summary>
        public string ConsumerKey { get; set; }

        /// <summary>
        /// The "platform" expected by views API.  Typically "window8_phone".
        /// </summary>
        public string ViewsPlatform { get; set; }

        public IAuthHeaderDataProvider AuthHeaderProvider { get; set; }

        /// <summary>
        /// Whether the country code is determined from the region info; always false.
        /// </summary>
        public bool CountryCodeBasedOnRegionInfo { get { return false; } }

        public IClientLogger Logger
        {
            get { return _logger; }
            set
            {
                _logger = value;
                // Setting the logger also replaces the process-wide DebugLogger instance. The last
                // settings object assigned wins for all library logging.
                DebugLogger.Instance = new ClientLoggerAdapter(_logger);
            }
        }

        /// <summary>
        /// Client type needed for inbox communications
        /// </summary>
        public NotificationClientType NotificationClientType { get; set; }

        public string ClientId
        {
            // The client id is the ENT API client token, so changing the token changes the id.
            get { return EntApiClientToken; }
        }

        /// <summary>
        /// Gets the current country code
        /// </summary>
        protected abstract string GetCurrentCountryCode();

        /// <summary>
        /// Gets the current language
        /// </summary>
        protected abstract string GetCurrentLanguage();
    }
}
