/*
 * Read-only client id, country, language and API base URLs, passed with each command to the URI
 * builder and request handler.
 */
namespace GarvaTo.Internal
{
    public interface IMusicClientSettings
    {
        string ClientId { get; }
        string CountryCode { get; }
        bool CountryCodeBasedOnRegionInfo { get; }
        string Language { get; }
        string ApiBaseUrl { get; }
        string SecureApiBaseUrl { get; }
    }
}
