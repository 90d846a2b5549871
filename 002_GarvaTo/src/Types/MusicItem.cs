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
        /// The URI of a 50x50 pixel thumbnail image.
        /// </summary>
        public Uri Thumb50Uri { get; set; }

        /// <summary>
        /// The URI of a 100x100 pixel thumbnail image.
        /// </summary>
        public Uri Thumb100Uri { get; set; }

        /// <summary>
        /// The URI of a 200x200 pixel thumbnail image.
        /// </summary>
        public Uri Thumb200Uri { get; set; }

        /// <summary>
        /// The URI of a 320x320 pixel thumbnail image.
        /// </summary>
        public Uri Thumb320Uri { get; set; }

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
        /// Reads the fields every item has: "id", "name" and "thumbnails".
        /// </summary>
        internal void ReadCommonFields(JToken item)
        {
            this.Id = item.Value<string>("id");
            this.Name = item.Value<string>("name");

            Uri thumb50, thumb100, thumb200, thumb320;
            ExtractThumbs(item["thumbnails"], out thumb50, out thumb100, out thumb200, out thumb320);
            this.Thumb50Uri = thumb50;
            this.Thumb100Uri = thumb100;
            this.Thumb200Uri = thumb200;
            this.Thumb320Uri = thumb320;
        }

        /// <summary>
        /// Writes "type" (when given), "id", "name" and, when asked for and any is set,
        /// "thumbnails".
        /// </summary>
        internal JObject WriteCommonFields(string type, bool includeThumbnails)
        {
            JObject json = new JObject();
            if (type != null) json.Add("type", type);
            if (this.Id != null) json.Add("id", this.Id);
            if (this.Name != null) json.Add("name", this.Name);

            if (!includeThumbnails)
            {
                return json;
            }

            JObject thumbnails = new JObject();
            AddThumb(thumbnails, "50x50", this.Thumb50Uri);
            AddThumb(thumbnails, "100x100", this.Thumb100Uri);
            AddThumb(thumbnails, "200x200", this.Thumb200Uri);
            AddThumb(thumbnails, "320x320", this.Thumb320Uri);
            if (thumbnails.Count > 0)
            {
                json.Add("thumbnails", thumbnails);
            }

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
