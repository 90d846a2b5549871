/*
 * Base for relation kinds; each subclass fixes its Type and builds itself through the generic
 * factory below.
 */
using System;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    public abstract class RelationBase
    {
        public abstract RelationshipTypes Type
        {
            get;
        }

        public DateTime? Timestamp { get; set; }

        protected static T FromJToken<T>(JToken token) where T : RelationBase, new()
        {
            var relation = new T();

            // Nullable read, so a missing "timestamp" key leaves null.
            relation.Timestamp = token.Value<DateTime?>("timestamp");

            return relation;
        }
    }
}
