using System;
using System.Collections.Generic;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Radio
{
    /// <summary>
    /// A play session response that can contain both adverts and music items
    /// </summary>
    public sealed class AdsPlaySessionResponse
    {
        private readonly List<IPlaySessionItem> _playSessionItems;

        /// <summary>
        /// Copies the given list, so later changes to the caller's list do not show up in
        /// PlaySessionItems.
        /// </summary>
        internal AdsPlaySessionResponse(string name, string sessionId, List<IPlaySessionItem> sessionItems)
        {
            this.Name = name;
            SessionId = sessionId;
            _playSessionItems = new List<IPlaySessionItem>(sessionItems);
        }

        /// <summary>
        /// Used only by FromJToken, which fills the properties after construction.
        /// </summary>
        private AdsPlaySessionResponse()
        {
            _playSessionItems = new List<IPlaySessionItem>();
        }

        /// <summary>
        /// The session ID used to request this playlist from the service.
        /// </summary>
        public string SessionId { get; private set; }

        /// <summary>
        /// The name of the playlist.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///   If true the user is running a pre-release client and therefore can
        /// see and play content that is not yet available to normal users.
        /// </summary>
        public bool IsPreReleaseContent { get; private set; }

        /// <summary>
        /// The <see cref="IPlaySessionItem"/> items contained in this playlist.
        /// </summary>
        public IReadOnlyList<IPlaySessionItem> PlaySessionItems { get { return _playSessionItems; } }

        /// <summary>
        /// The URI of a 50x50 pixel thumbnail image representing the playlist.
        /// </summary>
        public Uri Thumb50Uri { get; private set; }

        /// <summary>
        /// The URI of a 100x100 pixel thumbnail image representing the playlist.
        /// </summary>
        public Uri Thumb100Uri { get; private set; }

        /// <summary>
        /// The URI of a 200x200 pixel thumbnail image representing the playlist.
        /// </summary>
        public Uri Thumb200Uri { get; private set; }

        /// <summary>
        /// The URI of a 320x320 pixel thumbnail image representing the playlist.
        /// </summary>
        public Uri Thumb320Uri { get; private set; }
        
        /// <summary>
        /// Create a new AdsPlaySessionResponse object from the provided JToken.
        /// </summary>
        /// <param name="rawResponse">The server response to a PlaySession request</param>
        /// <param name="settings">The configuration settings</param>
        /// <returns>The parsed PlaySession instance.</returns>
        /// <exception cref="ArgumentException">Thrown if the response is malformed.</exception>
        public static AdsPlaySessionResponse FromJToken(JObject rawResponse, IMusicClientSettings settings = null)
        {
            AdsPlaySessionResponse response = new AdsPlaySessionResponse
                                         {
                                             SessionId =
                                                 rawResponse.Value<string>("id")
                                         };

            // PlaySessionItem<object> only names the static parser; each item it returns is typed
            // by its own "type" field, either VastAd or Product.
            List<IPlaySessionItem> items = new NamedItemListJsonProcessor().ParseList<IPlaySessionItem>(rawResponse, "items",
                PlaySessionItem<object>.FromJToken,
                settings);

            response._playSessionItems.AddRange(items);

            // Each size that the thumbnails token lacks is left as a null Uri.
            MusicItem.ExtractThumbs(rawResponse["thumbnails"], out Uri thumb50, out Uri thumb100, out Uri thumb200,
                out Uri thumb320);

            response.Thumb50Uri = thumb50;
            response.Thumb100Uri = thumb100;
            response.Thumb200Uri = thumb200;
            response.Thumb320Uri = thumb320;

            // Value<bool> gives false when "prerelease" is absent.
            response.IsPreReleaseContent = rawResponse.Value<bool>("prerelease");
            response.Name = rawResponse.Value<string>("name");

            return response;
        }
    }
}
