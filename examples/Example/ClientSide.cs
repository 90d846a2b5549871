/*
 * Sets up the example's music-client settings and sign-in. ExampleSettings fixes the service URL,
 * client identifiers, country and language, and passes every request the MemoryAuth it was given.
 * Program fills that MemoryAuth with the user id and access token from anonymous sign-in.
 */
namespace Example
{
    using System.Threading.Tasks;
    using GarvaTo.Internal.Authorization;
    using GarvaTo.Private.Settings;

    /// <summary>
    /// The example's own settings: the service's base URL, client id and country.
    /// </summary>
    internal sealed class ExampleSettings : FirstPartyClientSettings
    {
        public ExampleSettings(string serviceUrl, IAuthHeaderDataProvider auth)
        {
            this.ApiBaseUrl = this.SecureApiBaseUrl = serviceUrl.TrimEnd('/') + "/";
            this.EntApiClientToken = "example-client";
            this.ConsumerKey = "example-consumer";
            this.ViewsPlatform = "example";
            this.AuthHeaderProvider = auth;
        }

        public override string UserAgent
        {
            get { return "GarvaTo example"; }
        }

        protected override string GetCurrentCountryCode()
        {
            return "gb";
        }

        protected override string GetCurrentLanguage()
        {
            return "en";
        }
    }

    /// <summary>
    /// The example's sign-in, kept in memory.
    /// </summary>
    internal sealed class MemoryAuth : IAuthHeaderDataProvider
    {
        public string UserId { get; set; }

        public string Token { get; set; }

        public Task<string> GetUserIdAsync()
        {
            // Before sign-in UserId is null, so callers get an empty string instead.
            return Task.FromResult(this.UserId ?? string.Empty);
        }

        public Task<string> GetUserTokenAsync()
        {
            return Task.FromResult(this.Token);
        }

        public string HashForTokenAuthentication(string data)
        {
            return (data ?? string.Empty).GetHashCode().ToString("x");
        }

        public Task InvalidateUserTokenAsync()
        {
            // Once the token is cleared, GetUserTokenAsync gives null until Program or another
            // caller sets Token again.
            this.Token = null;
            return Task.CompletedTask;
        }
    }
}
