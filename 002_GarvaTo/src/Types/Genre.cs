using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// A music genre.
    /// </summary>
    public class Genre
    {
        /// <summary>
        /// The genre id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The genre name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Reads "id" and "name". A null token gives null.
        /// </summary>
        internal static Genre FromJToken(JToken item, IMusicClientSettings settings)
        {
            if (item == null)
            {
                return null;
            }

            return new Genre
            {
                Id = item.Value<string>("id"),
                Name = item.Value<string>("name")
            };
        }

        internal JToken ToJToken()
        {
            JObject json = new JObject();
            if (this.Id != null) json.Add("id", this.Id);
            if (this.Name != null) json.Add("name", this.Name);
            return json;
        }
    }
}
