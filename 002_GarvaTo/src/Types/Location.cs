using System.Globalization;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// A geographic location.
    /// </summary>
    public class Location
    {
        /// <summary>
        /// The latitude in degrees.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// The longitude in degrees.
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// "lat,lng" in the invariant culture, as sent in a location query parameter.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", this.Latitude, this.Longitude);
        }

        /// <summary>
        /// Writes "lat" and "lng".
        /// </summary>
        internal JToken ToJToken()
        {
            return new JObject(new JProperty("lat", this.Latitude), new JProperty("lng", this.Longitude));
        }

        /// <summary>
        /// Reads "lat" and "lng"; a missing value reads as zero. A null token gives null.
        /// </summary>
        internal static Location FromJToken(JToken item)
        {
            if (item == null)
            {
                return null;
            }

            return new Location
            {
                Latitude = item.Value<double>("lat"),
                Longitude = item.Value<double>("lng")
            };
        }

        /// <summary>
        /// Reads the same keys as FromJToken.
        /// </summary>
        internal static Location FromJTokenPrivate(JToken item)
        {
            return FromJToken(item);
        }
    }
}
