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
    /// A view with information about a premium artist.
    /// </summary>
    public class PremiumArtistView : View
    {
        /// <summary>
        /// Initializes the SlotParseMappings.
        /// </summary>
        public PremiumArtistView()
        {
            // Slot names match case-insensitively.
            Dictionary<string, Action<JToken>> mappings = new Dictionary<string, Action<JToken>>(StringComparer.OrdinalIgnoreCase);

            // The Artist slot holds a single object, not a list.
            mappings.Add("Artist", token => ArtistDetails = Artist.FromJTokenPrivate(token));

            // Both list slots keep their entries under "items".
            mappings.Add("TopSongs", delegate(JToken token) { TopSongs = ParseNamedList(token, Product.FromJTokenPrivate, "items"); });

            mappings.Add("RecentCollections", delegate(JToken token) { RecentCollections = ParseNamedList(token, Product.FromJTokenPrivate, "items"); });

            SlotParseMappings = mappings;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the details of the artist.
        /// </summary>
        public Artist ArtistDetails { get; set; }

        /// <summary>
        /// Gets or sets the list of the artist's top songs.
        /// </summary>
        public List<Product> TopSongs { get; set; }

        /// <summary>
        /// Gets or sets the list of the artist's recent collections.
        /// </summary>
        public List<Product> RecentCollections { get; set; }
        
        /// <summary>
        /// Gets or sets the id of the artist.
        /// </summary>
        public int? Id { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the artist.
        /// </summary>
        public string Name { get; set; }
        
        #endregion

        internal override string ViewPath
        {
            get
            {
                return "premiumartist";
            }
        }

        internal override List<KeyValuePair<string, string>> CreateQueryParams()
        {
            List<KeyValuePair<string, string>> queryParams = base.CreateQueryParams();

            // Each parameter is added only when set. Id comes before name here, the reverse of the
            // order used in ArtistsView.
            queryParams.AddIfNotNull("id", Id);
            queryParams.AddIfNotNull("name", Name);

            return queryParams;
        }
    }
}
