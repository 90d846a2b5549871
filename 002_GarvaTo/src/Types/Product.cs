using System;
using System.Collections.Generic;
using System.Linq;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// A catalogue product: an album ("musiccollection") or a track ("musictrack").
    /// </summary>
    public class Product : MusicItem
    {
        public Product()
        {
            this.Genres = new List<Genre>();
            this.Performers = new List<Artist>();
        }

        /// <summary>
        /// The genres of the product; empty when the reply has none.
        /// </summary>
        public IEnumerable<Genre> Genres { get; set; }

        /// <summary>
        /// The performing artists; empty when the reply has none.
        /// </summary>
        public IEnumerable<Artist> Performers { get; set; }

        /// <summary>
        /// For a track, the collection it is taken from; otherwise null.
        /// </summary>
        public Product TakenFrom { get; set; }

        /// <summary>
        /// How often the product was played; zero when the reply has no count.
        /// </summary>
        public int PlayCount { get; set; }

        /// <summary>
        /// The stream of a play-session track; otherwise null.
        /// </summary>
        public Uri StandardSource { get; set; }

        /// <summary>
        /// The reply's "type", written back by ToJToken.
        /// </summary>
        internal string ItemType { get; set; }

        /// <summary>
        /// Reads "type", "id", "name", "genres", "creators"."performers",
        /// "takenfrom" and "playcount". A null token gives null.
        /// </summary>
        internal static Product FromJToken(JToken item, IMusicClientSettings settings)
        {
            if (item == null)
            {
                return null;
            }

            Product product = new Product
            {
                ItemType = item.Value<string>("type"),
                PlayCount = item.Value<int>("playcount"),
                TakenFrom = FromJToken(item["takenfrom"], settings)
            };
            product.ReadCommonFields(item);

            JArray genres = item["genres"] as JArray;
            if (genres != null)
            {
                product.Genres = genres.Select(genre => Genre.FromJToken(genre, settings)).ToList();
            }

            JArray performers = item.SelectToken("creators.performers") as JArray;
            if (performers != null)
            {
                product.Performers = performers.Select(performer => Artist.FromJToken(performer, settings)).ToList();
            }

            return product;
        }

        /// <summary>
        /// Reads the FromJToken keys plus "standardsource".
        /// </summary>
        internal static Product FromJTokenPrivate(JToken item, IMusicClientSettings settings = null)
        {
            Product product = FromJToken(item, settings);
            if (product != null)
            {
                product.StandardSource = item.ValueAsUri("standardsource", UriKind.Absolute);
            }

            return product;
        }

        /// <summary>
        /// Writes only "id" when minimal; otherwise "type", "id" and "name", and with details
        /// also the other keys that FromJTokenPrivate reads.
        /// </summary>
        internal JToken ToJToken(bool minimalJson, bool includeDetails)
        {
            if (minimalJson)
            {
                return new JObject(new JProperty("id", this.Id));
            }

            JObject json = this.WriteCommonFields(this.ItemType);
            if (!includeDetails)
            {
                return json;
            }

            if (this.Genres != null && this.Genres.Any())
            {
                json.Add("genres", new JArray(this.Genres.Select(genre => genre.ToJToken())));
            }

            if (this.Performers != null && this.Performers.Any())
            {
                json.Add("creators", new JObject(new JProperty("performers", new JArray(this.Performers.Select(performer => performer.ToJToken())))));
            }

            if (this.TakenFrom != null)
            {
                json.Add("takenfrom", this.TakenFrom.ToJToken(false, false));
            }

            if (this.PlayCount != 0)
            {
                json.Add("playcount", this.PlayCount);
            }

            if (this.StandardSource != null)
            {
                json.Add("standardsource", this.StandardSource.OriginalString);
            }

            return json;
        }
    }
}
