using System;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// Base of the catalogue items: artists, albums and tracks.
    /// </summary>
    public abstract class MusicItem
    {
        /// <summary>
        /// The catalogue id of the item.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The name of the item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Reads the four thumbnail sizes from a thumbnails object. A null token gives four nulls,
        /// and each size that the object lacks is null.
        /// </summary>
        internal static void ExtractThumbs(JToken thumbnails, out Uri thumb50, out Uri thumb100, out Uri thumb200, out Uri thumb320)
        {
            thumb50 = thumb100 = thumb200 = thumb320 = null;

            JObject jThumbs = thumbnails as JObject;
            if (jThumbs == null)
            {
                return;
            }

            thumb50 = ThumbnailSet.ExtractThumb(jThumbs, "50x");
            thumb100 = ThumbnailSet.ExtractThumb(jThumbs, "100x");
            thumb200 = ThumbnailSet.ExtractThumb(jThumbs, "200x");
            thumb320 = ThumbnailSet.ExtractThumb(jThumbs, "320x");
        }

        /// <summary>
        /// Reads the fields every item has: "id" and "name".
        /// </summary>
        internal void ReadCommonFields(JToken item)
        {
            this.Id = item.Value<string>("id");
            this.Name = item.Value<string>("name");
        }

        /// <summary>
        /// Writes "type" (when given), "id" and "name".
        /// </summary>
        internal JObject WriteCommonFields(string type)
        {
            JObject json = new JObject();
            if (type != null) json.Add("type", type);
            if (this.Id != null) json.Add("id", this.Id);
            if (this.Name != null) json.Add("name", this.Name);
            return json;
        }

        internal static void AddThumb(JObject thumbnails, string size, Uri thumb)
        {
            if (thumb != null)
            {
                thumbnails.Add(size, thumb.OriginalString);
            }
        }
    }
}
