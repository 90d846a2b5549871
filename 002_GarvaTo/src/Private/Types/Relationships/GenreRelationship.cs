using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;
using System;

namespace GarvaTo.Private.Types.Relationships
{
    /// <summary>
    /// Represents a genre relationship retrieved from the feedback API
    /// </summary>
    public class GenreRelationship
    {
        /// <summary>
        /// Creates a new GenreRelationship object
        /// </summary>
        public GenreRelationship()
        {
        }

        /// <summary>
        /// Gets the genre id of this current relationship
        /// </summary>
        public string GenreId { get; set; }

        /// <summary>
        /// Gets the relationship type
        /// </summary>
        public GenreRelationshipType RelationshipType { get; set; }

        /// <summary>
        /// Gets the timestamp when this relationship was recorded as a change
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Maps one feedback entry; an unknown or missing relation type becomes
        /// GenreRelationshipType.Unknown instead of failing.
        /// </summary>
        internal static GenreRelationship FromJToken(JToken item, IMusicClientSettings settings)
        {
            // A missing timestamp reads as DateTime's default value.
            var result = new GenreRelationship()
            {
                GenreId = item.Value<string>("genre"),
                RelationshipType = ParseHelper.ParseEnumOrDefault(item.Value<string>("relationtype"), GenreRelationshipType.Unknown),
                Timestamp = item.Value<DateTime>("timestamp"),
            };
            return result;
        }
    }
}
