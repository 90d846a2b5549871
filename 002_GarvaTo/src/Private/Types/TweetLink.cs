/*
 * Copies the uri, fulluri and displayuri properties of one JSON link object into strings without
 * checking them; the settings parameter is never read, so callers such as Tweet pass null.
 */
namespace GarvaTo.Private.Types
{
    using Newtonsoft.Json.Linq;
    using global::GarvaTo.Internal;

    public class TweetLink
    {
        #region Properties

        public string Uri { get; set; }

        public string FullUri { get; set; }

        public string DisplayUri { get; set; }
        #endregion

        #region Internal Methods

        internal static TweetLink FromJToken(JToken token, IMusicClientSettings settings = null)
        {
            return new TweetLink
            {
                Uri = token.Value<string>("uri"),
                FullUri = token.Value<string>("fulluri"),
                DisplayUri = token.Value<string>("displayuri")
            };
        }
        #endregion
    }
}
