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
    /// Represents the response from the server to a PlaySession request.
    /// </summary>
    public sealed class PlaySessionResponse
    {
        private readonly List<Product> _songs;

        /// <summary>
        /// Used only by FromJToken, which fills the properties after construction.
        /// </summary>
        private PlaySessionResponse()
        {
            _songs = new List<Product>();
        }

        /// <summary>
        /// The session ID used to request this playlist from the service.<br/>
        /// This may differ from the ID passed in.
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
        /// The parameter hash for this playSession.
        /// </summary>
        public string ParameterHash { get; private set; }

        /// <summary>
        /// The <see cref="Product"/> items contained in this playlist.
        /// </summary>
        public IReadOnlyList<Product> Songs { get { return _songs; } }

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
        /// Create a new PlaySessionResponse object from the provided JToken.
        /// </summary>
        /// <param name="rawResponse">The server response to a PlaySession request</param>
        /// <param name="settings">The configuration settings</param>
        /// <returns>The parsed PlaySession instance.</returns>
        /// <exception cref="ArgumentException">Thrown if the response is malformed.</exception>
        public static PlaySessionResponse FromJToken(JObject rawResponse, IMusicClientSettings settings = null)
        {
            PlaySessionResponse response = new PlaySessionResponse
                                         {
                                             SessionId =
                                                 rawResponse.Value<string>("id")
                                         };

            // Every item is parsed as a Product; no item type check is made here.
            List<Product> songs = new NamedItemListJsonProcessor().ParseList<Product>(rawResponse, "items",
                                                   Product.FromJTokenPrivate, settings);

            response._songs.AddRange(songs);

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
            response.ParameterHash = rawResponse.Value<string>("paramhash");

            return response;
        }
    }
}
