using Newtonsoft.Json.Linq;
using GarvaTo.Internal;
using GarvaTo.Types;
using GarvaTo.Internal.Parsing;

namespace GarvaTo.Private.Types.Relationships
{
    /// <summary>
    /// Result of a single-relationship lookup; Relationship is null when the reply carried no body,
    /// and IsArtistInCatalogue separates an unknown artist from one the user simply has no relation
    /// with.
    /// </summary>
    public class RelationshipResponse
    {
        /// <summary>
        /// Gets or sets the relationship.
        /// </summary>
        /// <value>
        /// The relationship.
        /// </value>
        public Relationship Relationship { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is artist in catalogue.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is artist in catalogue; otherwise, <c>false</c>.
        /// </value>
        public bool IsArtistInCatalogue { get; set; }
    }
}
