using System;
using System.Collections.Generic;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using GarvaTo.Private.Internal;
using GarvaTo.Private.Types;
using GarvaTo.Private.Types.Gigs;
using GarvaTo.Private.Types.Views;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Views
{
    /// <summary>
    /// A view with information about an artist.
    /// </summary>
    public class ArtistsView : View
    {
        /// <summary>
        /// Initializes the SlotParseMappings.
        /// </summary>
        public ArtistsView()
        {
            // Slot names match case-insensitively, so a reply slot "topsongs" still runs the
            // "TopSongs" action. Adding the same key twice throws at construction.
            Dictionary<string, Action<JToken>> mappings = new Dictionary<string, Action<JToken>>(StringComparer.OrdinalIgnoreCase);

            // "items" names the property inside the slot that holds the list.
            mappings.Add("TopSongs", delegate(JToken token) { TopSongs = ParseNamedList(token, Product.FromJTokenPrivate, "items"); });

            mappings.Add("TopSingles", delegate(JToken token) { TopSingles = ParseNamedList(token, Product.FromJTokenPrivate, "items"); });

            mappings.Add("TopAlbums", delegate(JToken token) { TopAlbums = ParseNamedList(token, Product.FromJTokenPrivate, "items"); });

            mappings.Add("SimilarArtists", delegate(JToken token) { SimilarArtists = ParseNamedList(token, Artist.FromJTokenPrivate, "items"); });

            // This slot holds a single artist object, not a list.
            mappings.Add("Artist", token => ArtistDetails = Artist.FromJTokenPrivate(token));

            mappings.Add("Tweets", delegate(JToken token)
                {
                    // The Tweets slot is itself an array, so no list property name is passed.
                    ArrayJsonProcessor arrayProcessor = new ArrayJsonProcessor();
                    Tweets = arrayProcessor.ParseList(token, null, Tweet.FromJToken);
                });

            // Gigs go through a named-item processor with Gig.FromJToken instead of
            // ParseNamedList, though both read "items".
            mappings.Add("Gigs", delegate(JToken token)
                {
                    NamedItemListJsonProcessor processor = new NamedItemListJsonProcessor();

                    Gigs = processor.ParseList(token, "items", Gig.FromJToken);
                });

            // The flag is read from inside the slot object.
            mappings.Add("CreateRadio", token => IsCreateRadioEnabled = token.Value<bool>("createRadioEnabled"));

            mappings.Add("Mixes", delegate(JToken token)
                {
                    Mixes = ParseNamedList(token, Mix.FromJTokenPrivate, "items");
                });

            // The properties above are set only by these actions or by callers. One whose slot
            // action never runs keeps its default.
            SlotParseMappings = mappings;
        }

        /// <summary>
        /// Gets or sets the list of the artist's top songs.
        /// </summary>
        public List<Product> TopSongs { get; set; }

        /// <summary>
        /// Gets or sets the list of the artist's top singles.
        /// </summary>
        public List<Product> TopSingles { get; set; }

        /// <summary>
        /// Gets or sets the list of the artist's top albums.
        /// </summary>
        public List<Product> TopAlbums { get; set; }

        /// <summary>
        /// Gets or sets the list of artists similar to the artist.
        /// </summary>
        public List<Artist> SimilarArtists { get; set; }

        /// <summary>
        /// Gets or sets the details of the artist.
        /// </summary>
        public Artist ArtistDetails { get; set; }

        /// <summary>
        /// Gets or sets the list of the artist's tweets.
        /// </summary>
        public List<Tweet> Tweets { get; set; }

        /// <summary>
        /// Gets or sets the list of the artist's gigs.
        /// </summary>
        public List<Gig> Gigs { get; set; }

        /// <summary>
        /// Gets or sets the id of the artist.
        /// </summary>
        public int? Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the artist.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether creating a Radio is enabled.
        /// </summary>
        public bool IsCreateRadioEnabled { get; set; }

        /// <summary>
        /// Gets or sets the Radios.
        /// </summary>
        public List<Mix> Mixes { get; set; }

        internal override string ViewPath
        {
            get
            {
                return "artist";
            }
        }

        internal override List<KeyValuePair<string, string>> CreateQueryParams()
        {
            List<KeyValuePair<string, string>> queryParams = base.CreateQueryParams();

            // Name and Id are each added only when set, so a request can carry either, both or
            // neither. Name is listed before id.
            queryParams.AddIfNotNull("name", Name);
            queryParams.AddIfNotNull("id", Id);

            return queryParams;
        }
    }
}
