/*
 * Builds a Tweet from one JSON object. Scalar fields are read by name, the same token is passed to
 * Tweeter.FromJToken for the author, and the optional retweetedby and links tokens add a retweeter
 * and parsed links. TweetLinks starts as an empty list, so it is non-null when links is absent.
 */
namespace GarvaTo.Private.Types
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json.Linq;
    using global::GarvaTo.Commands;
    using global::GarvaTo.Internal;
    using global::GarvaTo.Internal.Parsing;
    using global::GarvaTo.Types;

    public class Tweet
    {
        #region Properties

        public Tweeter Tweeter { get; set; }

        public Tweeter Retweeter { get; set; }

        public string ImageUrl { get; set; }

        public DateTime DateTime { get; set; }

        public string Id { get; set; }

        public string Text { get; set; }

        public List<TweetLink> TweetLinks { get; set; }
        #endregion

        #region Internal Methods

        internal static Tweet FromJToken(JToken token, IMusicClientSettings settings)
        {
            var tweet = new Tweet
                {
                    ImageUrl = token.Value<String>("imageurl"),
                    DateTime = token.Value<DateTime>("datetime"),
                    Id = token.Value<String>("id"),
                    Text = token.Value<String>("text"),
                    Tweeter = Tweeter.FromJToken(token),
                    TweetLinks = new List<TweetLink>()
                };

            // Retweeter stays null when the JSON has no retweetedby token.
            JToken retweetedBy = token.SelectToken("retweetedby");
            if (retweetedBy != null)
            {
                tweet.Retweeter = Tweeter.FromJToken(retweetedBy);
            }

            JToken links = token.SelectToken("links");
            if (links != null)
            {
                // Replaces the empty list; each element goes through TweetLink.FromJToken, and
                // null settings are enough because that method does not read them.
                tweet.TweetLinks = new ArrayJsonProcessor()
                    .ParseList<TweetLink>(links, null, TweetLink.FromJToken, null);
            }

            return tweet;
        }
        #endregion
    }
}
