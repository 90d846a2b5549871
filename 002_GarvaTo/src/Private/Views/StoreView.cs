using System;
using System.Collections.Generic;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using GarvaTo.Private.Internal;
using GarvaTo.Private.Types;
using GarvaTo.Private.Types.Views;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Views
{
    /// <summary>
    /// A View of the GarvaTo store.
    /// </summary>
    public class StoreView : View
    {
        /// <summary>
        /// Initializes the SlotParseMappings.
        /// </summary>
        public StoreView()
        {
            // Slot names match case-insensitively.
            Dictionary<string, Action<JToken>> mappings = new Dictionary<string, Action<JToken>>(StringComparer.OrdinalIgnoreCase);

            // FeaturedCollections and TopCollections both read "musiccollectionlist", each within
            // its own slot.
            mappings.Add("FeaturedCollections", delegate(JToken token) { FeaturedCollections = ParseNamedList(token, Product.FromJTokenPrivate, "musiccollectionlist"); });

            // Tracks sit under "musictracklist".
            mappings.Add("TopTracks", delegate(JToken token) { TopTracks = ParseNamedList(token, Product.FromJTokenPrivate, "musictracklist"); });

            mappings.Add("TopCollections", delegate(JToken token) { TopCollections = ParseNamedList(token, Product.FromJTokenPrivate, "musiccollectionlist"); });

            mappings.Add("Genres", delegate(JToken token)
                {
                    ArrayJsonProcessor arrayProcessor = new ArrayJsonProcessor();

                    // The Genres slot is a bare array, so no list property name is passed.
                    Genres = arrayProcessor.ParseList(token, null, Genre.FromJToken);
                });

            SlotParseMappings = mappings;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the list of featured Collections on the store.
        /// </summary>
        public List<Product> FeaturedCollections { get; set; }

        /// <summary>
        /// Gets or sets the list of top tracks on the store.
        /// </summary>
        public List<Product> TopTracks { get; set; }

        /// <summary>
        /// Gets or sets the list of top Collections on the store.
        /// </summary>
        public List<Product> TopCollections { get; set; }

        /// <summary>
        /// Gets or sets the list of genres on the store.
        /// </summary>
        public List<Genre> Genres { get; set; }


        #endregion


        /// <summary>
        /// There is no CreateQueryParams override, so only the base parameters are sent.
        /// </summary>
        internal override string ViewPath
        {
            get
            {
                return "store";
            }
        }
    }
}
