using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// One seed of a radio station: an artist (by id or by name), a mix, a user or a file.
    /// </summary>
    public class Seed
    {
        /// <summary>
        /// What the seed refers to.
        /// </summary>
        public SeedType Type { get; set; }

        /// <summary>
        /// The id of the seed; used by every type except ArtistName.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The name of the seed; used by ArtistName.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Reads "type" (a SeedType name, Unknown when unrecognised), "id" and "name".
        /// </summary>
        internal static Seed FromJToken(JToken item)
        {
            return new Seed
            {
                Type = ParseHelper.ParseEnumOrDefault<SeedType>(item.Value<string>("type"), SeedType.Unknown),
                Id = item.Value<string>("id"),
                Name = item.Value<string>("name")
            };
        }

        /// <summary>
        /// Writes "type" as the lower case SeedType name, and "id" and "name" when set.
        /// </summary>
        internal JToken ToJToken()
        {
            JObject json = new JObject();
            json.Add("type", this.Type.ToString().ToLowerInvariant());
            if (this.Id != null) json.Add("id", this.Id);
            if (this.Name != null) json.Add("name", this.Name);
            return json;
        }
    }
}
