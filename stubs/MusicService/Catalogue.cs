// Part of the stand-in for the music web service: the catalogue read from Data/*.json, and the JSON forms
// (keys as the client parsers read them) of its artists, products, genres, mixes and mix groups.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService
{
    /// <summary>
    /// Read-only after load. Data/catalogue.json is read first; any other Data/*.json adds its top-level
    /// sections (later groups may keep their data beside it). Sections without an index here are read
    /// through Section(name).
    /// </summary>
    public sealed class Catalogue
    {
        private static readonly string[] ThumbSizes = { "50x50", "100x100", "200x200", "320x320", "640x640" };

        private Catalogue(JsonObject root)
        {
            this.Root = root;
            this.Genres = Index("genres");
            this.Artists = Index("artists");
            this.Albums = Index("albums");
            this.Tracks = Index("tracks");
            this.MixGroups = Index("mixgroups");
            this.Mixes = Index("mixes");
            this.Venues = Index("venues");
            this.Gigs = Index("gigs");

            Dictionary<string, JsonObject> Index(string name)
            {
                return this.Section(name).OfType<JsonObject>().ToDictionary(o => (string)o["id"]);
            }
        }

        public JsonObject Root { get; }

        public Dictionary<string, JsonObject> Genres { get; }

        public Dictionary<string, JsonObject> Artists { get; }

        public Dictionary<string, JsonObject> Albums { get; }

        public Dictionary<string, JsonObject> Tracks { get; }

        public Dictionary<string, JsonObject> MixGroups { get; }

        public Dictionary<string, JsonObject> Mixes { get; }

        public Dictionary<string, JsonObject> Venues { get; }

        public Dictionary<string, JsonObject> Gigs { get; }

        public static Catalogue Load(string dataFolder)
        {
            var root = new JsonObject();
            var files = Directory.GetFiles(dataFolder, "*.json").OrderBy(f => Path.GetFileName(f) == "catalogue.json" ? 0 : 1).ThenBy(f => f);
            foreach (var file in files)
            {
                var part = JsonNode.Parse(File.ReadAllText(file)).AsObject();
                foreach (var property in part.ToList())
                {
                    part.Remove(property.Key);
                    root[property.Key] = property.Value;
                }
            }

            return new Catalogue(root);
        }

        /// <summary>A top-level array of the data (empty when missing). Do not change what it returns.</summary>
        public JsonArray Section(string name)
        {
            return this.Root[name] as JsonArray ?? new JsonArray();
        }

        /// <summary>The id of the artist of that name (any case), or null.</summary>
        public string ArtistByName(string name)
        {
            return this.Artists.Values.Where(a => string.Equals((string)a["name"], name, StringComparison.OrdinalIgnoreCase)).Select(a => (string)a["id"]).FirstOrDefault();
        }

        /// <summary>The id of the first track of that title by an artist of that name (any case), or null.</summary>
        public string TrackByName(string title, string artist)
        {
            return this.Tracks.Values.Where(t => string.Equals((string)t["name"], title, StringComparison.OrdinalIgnoreCase)
                    && this.Ids(t["artists"]).Any(a => this.Artists.TryGetValue(a, out var x) && string.Equals((string)x["name"], artist, StringComparison.OrdinalIgnoreCase)))
                .Select(t => (string)t["id"]).FirstOrDefault();
        }

        /// <summary>The typed JSON of any catalogue id (artist, album or track), or null when unknown.</summary>
        public JsonObject ItemJson(string id, string baseUrl)
        {
            if (id == null)
            {
                return null;
            }

            return this.Artists.ContainsKey(id) ? this.ArtistJson(id, baseUrl) : this.ProductJson(id, baseUrl);
        }

        public JsonObject ArtistJson(string id, string baseUrl)
        {
            if (!this.Artists.TryGetValue(id, out var artist))
            {
                return null;
            }

            return new JsonObject
            {
                ["type"] = "musicartist",
                ["id"] = id,
                ["name"] = (string)artist["name"],
                ["thumbnails"] = Thumbnails(id, baseUrl),
                ["genres"] = this.GenresJson(artist["genres"]),
            };
        }

        /// <summary>An album ("musiccollection") or a track ("musictrack"), or null.</summary>
        public JsonObject ProductJson(string id, string baseUrl)
        {
            var isTrack = this.Tracks.TryGetValue(id, out var product);
            if (!isTrack && !this.Albums.TryGetValue(id, out product))
            {
                return null;
            }

            var json = new JsonObject
            {
                ["type"] = isTrack ? "musictrack" : "musiccollection",
                ["id"] = id,
                ["name"] = (string)product["name"],
                ["thumbnails"] = Thumbnails(isTrack ? (string)product["album"] : id, baseUrl),
                ["genres"] = this.GenresJson(product["genres"]),
                ["creators"] = new JsonObject
                {
                    ["performers"] = this.ArtistsJson(product["artists"], baseUrl),
                },
            };
            if (isTrack && this.Albums.TryGetValue((string)product["album"], out var album))
            {
                json["takenfrom"] = new JsonObject { ["id"] = (string)album["id"], ["name"] = (string)album["name"] };
            }

            if (product["playcount"] != null)
            {
                json["playcount"] = (int)product["playcount"];
            }

            return json;
        }

        public JsonObject GenreJson(string id)
        {
            return this.Genres.TryGetValue(id, out var genre) ? new JsonObject { ["id"] = id, ["name"] = (string)genre["name"] } : null;
        }

        public JsonObject MixGroupJson(string id, string baseUrl)
        {
            return this.MixGroups.TryGetValue(id, out var group)
                ? new JsonObject { ["id"] = id, ["name"] = (string)group["name"], ["thumbnails"] = Thumbnails(id, baseUrl) }
                : null;
        }

        /// <summary>A mix with its seed parameters and their hash, or null.</summary>
        public JsonObject MixJson(string id, string baseUrl)
        {
            if (!this.Mixes.TryGetValue(id, out var mix))
            {
                return null;
            }

            var parameters = new JsonObject { ["seeds"] = mix["seeds"]?.DeepClone() ?? new JsonArray() };
            return new JsonObject
            {
                ["id"] = id,
                ["name"] = (string)mix["name"],
                ["thumbnails"] = Thumbnails(id, baseUrl),
                ["prerelease"] = (bool?)mix["prerelease"] ?? false,
                ["parameters"] = parameters,
                ["paramhash"] = ParameterHash(parameters),
                ["featuredartists"] = this.ArtistsJson(mix["featured"], baseUrl),
                ["likescore"] = (int?)mix["likescore"] ?? 0,
                ["playscore"] = (int?)mix["playscore"] ?? 0,
            };
        }

        /// <summary>The hash of a "parameters" object (hex of its compact JSON's SHA-1, 16 chars).</summary>
        public static string ParameterHash(JsonNode parameters)
        {
            return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(parameters.ToJsonString()))).Substring(0, 16).ToLowerInvariant();
        }

        /// <summary>Thumbnail URLs of an item, on this service (images/{id}/{size}.jpg).</summary>
        public static JsonObject Thumbnails(string id, string baseUrl)
        {
            var thumbs = new JsonObject();
            foreach (var size in ThumbSizes)
            {
                thumbs[size] = baseUrl + "images/" + Uri.EscapeDataString(id ?? string.Empty) + "/" + size + ".jpg";
            }

            return thumbs;
        }

        /// <summary>Great-circle distance in km.</summary>
        public static double DistanceKm(double lat1, double lng1, double lat2, double lng2)
        {
            const double Rad = Math.PI / 180;
            var a = Math.Pow(Math.Sin((lat2 - lat1) * Rad / 2), 2) + (Math.Cos(lat1 * Rad) * Math.Cos(lat2 * Rad) * Math.Pow(Math.Sin((lng2 - lng1) * Rad / 2), 2));
            return 6371 * 2 * Math.Asin(Math.Sqrt(a));
        }

        /// <summary>The strings of a JSON array of ids (empty when missing).</summary>
        public IEnumerable<string> Ids(JsonNode array)
        {
            return (array as JsonArray ?? new JsonArray()).Select(n => (string)n);
        }

        private JsonArray GenresJson(JsonNode ids)
        {
            return new JsonArray(this.Ids(ids).Select(g => (JsonNode)this.GenreJson(g)).Where(g => g != null).ToArray());
        }

        private JsonArray ArtistsJson(JsonNode ids, string baseUrl)
        {
            return new JsonArray(this.Ids(ids).Select(a => (JsonNode)this.ArtistJson(a, baseUrl)).Where(a => a != null).ToArray());
        }
    }
}
