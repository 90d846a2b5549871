using System;
using System.Collections.Generic;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Private.Internal;
using GarvaTo.Private.Types;
using GarvaTo.Private.Types.Views;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Views
{
    /// <summary>
    /// A view with Genre information
    /// </summary>
    public class GenreView : View
    {
        /// <summary>
        /// Initializes the SlotParseMappings.
        /// </summary>
        public GenreView()
        {
            // Slot names match case-insensitively.
            Dictionary<string, Action<JToken>> mappings = new Dictionary<string, Action<JToken>>(StringComparer.OrdinalIgnoreCase);

            // This slot keeps its list under "musictracklist", not "items".
            mappings.Add("TopTracks", delegate(JToken token) { TopTracksForGenre = ParseNamedList(token, Product.FromJTokenPrivate, "musictracklist"); });

            // Collections use "musiccollectionlist", a different key from the tracks slot.
            mappings.Add("TopCollections", delegate(JToken token) { TopCollectionsForGenre = ParseNamedList(token, Product.FromJTokenPrivate, "musiccollectionlist"); });
            
            SlotParseMappings = mappings;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the list of most popular tracks for the genre.
        /// </summary>
        public List<Product> TopTracksForGenre { get; set; }

        /// <summary>
        /// Gets or sets the list of most popular albums for the genre.
        /// </summary>
        public List<Product> TopCollectionsForGenre { get; set; }

        /// <summary>
        /// Gets or sets the name of the genre.
        /// </summary>
        public string Genre { get; set; }

        #endregion

        internal override string ViewPath
        {
            get
            {
                return "genre";
            }
        }

        internal override List<KeyValuePair<string, string>> CreateQueryParams()
        {
            List<KeyValuePair<string, string>> queryParams = base.CreateQueryParams();

            // The genre parameter is passed only when Genre is set.
            queryParams.AddIfNotNull("genre", Genre);

            return queryParams;
        }
    }
}
