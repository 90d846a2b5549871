using System;
using System.Collections.Generic;
using System.Linq;
using GarvaTo.Internal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// A mix (radio station) defined by its seeds.
    /// </summary>
    public class Mix
    {
        /// <summary>
        /// The mix id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The mix name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The seeds that define the mix, with their parameter hash.
        /// </summary>
        public SeedCollection Seeds { get; set; }

        /// <summary>
        /// Whether the mix holds content that is not yet released.
        /// </summary>
        public bool IsPreReleaseContent { get; set; }

        public Uri Thumb50Uri { get; set; }

        public Uri Thumb100Uri { get; set; }

        public Uri Thumb200Uri { get; set; }

        public Uri Thumb320Uri { get; set; }

        public Uri Thumb640Uri { get; set; }

        public ThumbnailFocalPoint ThumbnailFocalPoint { get; set; }

        /// <summary>
        /// The artists featured in the mix.
        /// </summary>
        public List<Artist> FeaturedArtists { get; set; }

        public int LikeScore { get; set; }

        public int PlayScore { get; set; }

        /// <summary>
        /// Reads "id", "name", "thumbnails", "prerelease", "parameters" and "paramhash". A null
        /// token gives null.
        /// </summary>
        internal static Mix FromJToken(JToken item, IMusicClientSettings settings)
        {
            if (item == null)
            {
                return null;
            }

            Mix mix = new Mix
            {
                Id = item.Value<string>("id"),
                Name = item.Value<string>("name"),
                IsPreReleaseContent = item.Value<bool>("prerelease")
            };

            ThumbnailSet thumbnails = ThumbnailSet.FromJToken(item["thumbnails"]);
            if (thumbnails != null)
            {
                mix.Thumb50Uri = thumbnails.Thumb50Uri;
                mix.Thumb100Uri = thumbnails.Thumb100Uri;
                mix.Thumb200Uri = thumbnails.Thumb200Uri;
                mix.Thumb320Uri = thumbnails.Thumb320Uri;
                mix.Thumb640Uri = thumbnails.Thumb640Uri;
                mix.ThumbnailFocalPoint = thumbnails.FocalPoint;
            }

            JToken parameters = item["parameters"];
            if (parameters != null)
            {
                mix.Seeds = SeedCollection.Parse(parameters.ToString(Formatting.None));
                mix.Seeds.ParameterHash = item.Value<string>("paramhash") ?? mix.Seeds.ParameterHash;
            }

            return mix;
        }

        /// <summary>
        /// Reads the FromJToken keys plus "featuredartists", "likescore" and "playscore"; this
        /// reads back what ToJToken(false) writes.
        /// </summary>
        internal static Mix FromJTokenPrivate(JToken item, IMusicClientSettings settings = null)
        {
            Mix mix = FromJToken(item, settings);
            if (mix == null)
            {
                return null;
            }

            JArray featuredArtists = item["featuredartists"] as JArray;
            if (featuredArtists != null)
            {
                mix.FeaturedArtists = featuredArtists.Select(artist => Artist.FromJTokenPrivate(artist, settings)).ToList();
            }

            mix.LikeScore = item.Value<int>("likescore");
            mix.PlayScore = item.Value<int>("playscore");
            return mix;
        }

        /// <summary>
        /// Writes "id", "name", "parameters" and "paramhash" (each when set); unless minimal, also
        /// "thumbnails", "prerelease", "featuredartists", "likescore" and "playscore".
        /// </summary>
        internal JToken ToJToken(bool minimalJson)
        {
            JObject json = new JObject();
            if (this.Id != null) json.Add("id", this.Id);
            if (this.Name != null) json.Add("name", this.Name);

            if (this.Seeds != null)
            {
                JObject parameters = new JObject();
                this.Seeds.WriteTo(parameters, false);
                json.Add("parameters", parameters);
                if (this.Seeds.ParameterHash != null) json.Add("paramhash", this.Seeds.ParameterHash);
            }

            if (minimalJson)
            {
                return json;
            }

            JObject thumbnails = new JObject();
            MusicItem.AddThumb(thumbnails, "50x50", this.Thumb50Uri);
            MusicItem.AddThumb(thumbnails, "100x100", this.Thumb100Uri);
            MusicItem.AddThumb(thumbnails, "200x200", this.Thumb200Uri);
            MusicItem.AddThumb(thumbnails, "320x320", this.Thumb320Uri);
            MusicItem.AddThumb(thumbnails, "640x640", this.Thumb640Uri);
            if (this.ThumbnailFocalPoint != null)
            {
                thumbnails.Add("focalpoint", new JObject(new JProperty("x", this.ThumbnailFocalPoint.X), new JProperty("y", this.ThumbnailFocalPoint.Y)));
            }

            if (thumbnails.Count > 0)
            {
                json.Add("thumbnails", thumbnails);
            }

            json.Add("prerelease", this.IsPreReleaseContent);

            if (this.FeaturedArtists != null)
            {
                json.Add("featuredartists", new JArray(this.FeaturedArtists.Select(artist => artist.ToJToken())));
            }

            json.Add("likescore", this.LikeScore);
            json.Add("playscore", this.PlayScore);
            return json;
        }

        /// <summary>
        /// The mix as sent in a user history event: the minimal form.
        /// </summary>
        internal JToken ToUserHistoryJToken()
        {
            return this.ToJToken(true);
        }
    }
}
