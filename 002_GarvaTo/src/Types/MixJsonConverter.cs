using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// Private JSON converter to add support for serialisation/deserialisation 
    /// of Mix objects to/from offline session caches
    /// </summary>
    public sealed class MixJsonConverter : JsonConverter
    {
        /// <summary>
        /// Writes the full (non-minimal) Mix JSON so that ReadJson can rebuild it through
        /// FromJTokenPrivate.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            ((Mix)value).ToJToken(false).WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return Mix.FromJTokenPrivate(JToken.Load(reader));
        }

        /// <summary>
        /// Exact type match only, so subclasses of Mix are not handled here.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Mix);
        }
    }
}
