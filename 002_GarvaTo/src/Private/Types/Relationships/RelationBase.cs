using Newtonsoft.Json.Linq;
using System;

namespace GarvaTo.Private.Types.Relationships
{
    public abstract class RelationBase
    {
        /// <summary>
        /// Gets the timestamp of. The timestamp of when the relationship was made.
        /// </summary>
        /// <value>
        /// The timestamp.
        /// </value>
        public DateTime? Timestamp { get; set; }
        
        public abstract RelationshipTypes Type { get; }

        /// <summary>
        /// Creates the subclass via its parameterless constructor and fills only the shared fields;
        /// subclasses add their own fields afterwards.
        /// </summary>
        protected static T FromJToken<T>(JToken token)
            where T : RelationBase, new()
        {
            T result = new T();

            // Reads the key as nullable first so that an absent or null timestamp gives null
            // instead of throwing.
            result.Timestamp = (token.Value<DateTime?>("timestamp") != null) ? token.Value<DateTime>("timestamp") : (DateTime?)null;

            return result;
        }
    }
}
