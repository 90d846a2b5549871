/*
 * Holds an image focal point as X and Y floats, read from the "x" and "y" keys of a JSON object.
 */
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    public class ThumbnailFocalPoint
    {
        public ThumbnailFocalPoint() { }

        public ThumbnailFocalPoint(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }

        internal static ThumbnailFocalPoint FromJToken(JToken json, IMusicClientSettings settings = null)
        {
            // A null token gives a null focal point.
            return json == null ? null : new ThumbnailFocalPoint(json.Value<float>("x"), json.Value<float>("y"));
        }
    }
}
