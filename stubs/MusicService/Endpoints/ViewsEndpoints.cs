// Part of the stand-in for the music web service: the views, their slots built from the catalogue, the
// territory data, features, client configuration and offerings of Data/radio.json, and the user's own state.
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService.Endpoints
{
    public static class ViewsEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.MapGet("/views/music/{platform}/{view}", (string view, HttpContext context, Catalogue catalogue, UserStore users) =>
                View(view, context, catalogue, users.UserOf(context)));
            app.MapGet("/user/{userId}/views/music/{platform}/{view}", (string userId, string view, HttpContext context, Catalogue catalogue, UserStore users) =>
                View(view, context, catalogue, users.UserFor(context, userId)));
            // GET 2.x/users/{uid}/view?territory&platform&mcc&mnc: the subscription view; 401 for another user, 404 without a store.
            app.MapGet("/users/{userId}/view", (HttpContext context, Catalogue catalogue) =>
            {
                var territory = Territory(catalogue, context.Query("territory")?.ToLowerInvariant(), null);
                return territory == null ? Reply.Error(404, "no store in " + context.Query("territory")) : Reply.Of(Subscriptions(catalogue, territory, context.Query("platform")));
            });
        }

        /// <summary>The territory (one with a store) of the country given or, without one, of the mcc given; else null.</summary>
        internal static JsonObject Territory(Catalogue catalogue, string country, string mcc)
        {
            return catalogue.Section("viewterritories").OfType<JsonObject>()
                .FirstOrDefault(t => country != null ? (string)t["id"] == country : mcc != null && (string)t["mcc"] == mcc);
        }

        /// <summary>
        /// GET [user/{uid}/]views/music/{platform}/{view}/: {"territory","exclusivity","slots":[{"slot","content"}]}; the
        /// territory is the country segment or, without one (the view identifies it), that of the mcc. 404 for an
        /// unknown view, artist or genre, or a territory without a store ({"error"}); 401 for the user view unsigned.
        /// </summary>
        private static IResult View(string name, HttpContext context, Catalogue catalogue, UserState user)
        {
            var territory = Territory(catalogue, context.Country(), context.Query("mcc"));
            if (territory == null)
            {
                return Reply.Error(404, "no store found");
            }

            var baseUrl = context.BaseUrl();
            var preview = context.Query("mode") == "preview";
            var mixes = catalogue.Mixes.Values.Where(m => preview || (bool?)m["prerelease"] != true).OrderByDescending(m => (int?)m["playscore"] ?? 0).Select(m => (string)m["id"]).ToList();
            var tracks = catalogue.Tracks.Values.OrderByDescending(t => (int?)t["playcount"] ?? 0).ToList();
            var slots = new JsonArray();
            void Slot(string slot, JsonNode content) => slots.Add(new JsonObject { ["slot"] = slot, ["content"] = content });
            JsonObject List(string key, IEnumerable<JsonNode> items) => new JsonObject { [key] = new JsonArray(items.ToArray()) };
            IEnumerable<JsonNode> Products(IEnumerable<JsonObject> products) => products.Select(p => (JsonNode)catalogue.ProductJson((string)p["id"], baseUrl));
            IEnumerable<JsonNode> Mixes(IEnumerable<string> ids) => ids.Select(m => (JsonNode)catalogue.MixJson(m, baseUrl));
            IEnumerable<JsonNode> Groups(string kind) => catalogue.Section("radiogroups").Where(g => (string)g["kind"] == kind).Select(g => (JsonNode)catalogue.MixGroupJson((string)g["group"], baseUrl));

            name = name.ToLowerInvariant();
            switch (name)
            {
                case "artist":
                case "premiumartist":
                    var id = context.Query("id");
                    var artist = id != null ? new[] { id, "a" + id }.FirstOrDefault(catalogue.Artists.ContainsKey) : catalogue.ArtistByName(context.Query("name"));
                    if (artist == null)
                    {
                        return Reply.Error(404, "no artist " + (id ?? context.Query("name")));
                    }

                    var genres = catalogue.Ids(catalogue.Artists[artist]["genres"]).ToList();
                    Slot("Artist", catalogue.ArtistJson(artist, baseUrl));
                    Slot("TopSongs", List("items", Products(tracks.Where(t => catalogue.Ids(t["artists"]).Contains(artist)))));
                    Slot(name == "artist" ? "TopAlbums" : "RecentCollections", List("items", Products(catalogue.Albums.Values.Where(a => catalogue.Ids(a["artists"]).Contains(artist)))));
                    if (name == "artist")
                    {
                        Slot("SimilarArtists", List("items", catalogue.Artists.Keys.Where(a => a != artist && catalogue.Ids(catalogue.Artists[a]["genres"]).Any(genres.Contains)).Select(a => (JsonNode)catalogue.ArtistJson(a, baseUrl))));
                        Slot("Tweets", new JsonArray(catalogue.Section("tweets").Where(t => (string)t["artist"] == artist).Select(t => t.DeepClone()).ToArray()));
                        Slot("Mixes", List("items", Mixes(mixes.Where(m => RadioEndpoints.SeedArtists(catalogue, catalogue.Mixes[m]["seeds"] as JsonArray).Contains(artist) || catalogue.Ids(catalogue.Mixes[m]["featured"]).Contains(artist)))));
                        Slot("CreateRadio", new JsonObject { ["createRadioEnabled"] = catalogue.Root["viewfeatures"]?["createradioenabled"]?.DeepClone() });
                    }

                    break;
                case "garvato":
                    Slot("radioStations", List("items", Mixes(mixes)));
                    Slot("genreRadioGroups", List("items", Groups("genre")));
                    Slot("generalRadioGroups", List("items", Groups("general")));
                    break;
                case "genre":
                    var asked = context.Query("genre");
                    var genre = asked == null ? null : catalogue.Genres.Values.Where(g => (string)g["id"] == asked || string.Equals((string)g["name"], asked, StringComparison.OrdinalIgnoreCase)).Select(g => (string)g["id"]).FirstOrDefault();
                    if (asked != null && genre == null)
                    {
                        return Reply.Error(404, "no genre " + asked);
                    }

                    bool InGenre(JsonObject p) => genre == null || catalogue.Ids(p["genres"]).Contains(genre);
                    Slot("TopTracks", List("musictracklist", Products(tracks.Where(InGenre))));
                    Slot("TopCollections", List("musiccollectionlist", Products(catalogue.Albums.Values.Where(InGenre))));
                    break;
                case "groupedmixes":
                    var kind = context.Query("radiostationgroup") switch { "GenreRadioStationGroup" => "genre", "GeneralRadioStationGroup" => "general", _ => null };
                    var featured = context.Query("view") == "limitedlisttopftartists";
                    var groups = catalogue.Section("radiogroups").Where(g => kind == null || (string)g["kind"] == kind).Select(g => (string)g["group"]).Select(g =>
                    {
                        var json = catalogue.MixGroupJson(g, baseUrl);
                        json["items"] = new JsonArray(Mixes(mixes.Where(m => (string)catalogue.Mixes[m]["group"] == g).Take(context.QueryInt(3, "ll-radiostationlist"))).ToArray());
                        foreach (var mix in featured ? new JsonArray() : json["items"].AsArray())
                        {
                            mix.AsObject().Remove("featuredartists");
                        }

                        return (JsonNode)json;
                    });
                    Slot("radioStationGroupedMixes", List("items", groups));
                    break;
                case "store":
                    var albumPlays = catalogue.Albums.Values.OrderByDescending(a => tracks.Where(t => (string)t["album"] == (string)a["id"]).Sum(t => (int?)t["playcount"] ?? 0));
                    Slot("FeaturedCollections", List("musiccollectionlist", Products(catalogue.Albums.Values)));
                    Slot("TopCollections", List("musiccollectionlist", Products(albumPlays)));
                    Slot("TopTracks", List("musictracklist", Products(tracks.Where(t => t["playcount"] != null))));
                    Slot("Genres", new JsonArray(catalogue.Genres.Keys.Select(g => (JsonNode)catalogue.GenreJson(g)).ToArray()));
                    break;
                case "usermixes":
                    var played = new List<string>();
                    if (user != null)
                    {
                        lock (user)
                        {
                            played = user.PlaySessions.Values.SelectMany(s => RadioEndpoints.SeedArtists(catalogue, s["seeds"] as JsonArray)).ToList();
                        }
                    }

                    var recommended = mixes.OrderBy(m => catalogue.Ids(catalogue.Mixes[m]["featured"]).Any(played.Contains) ? 0 : 1).ToList();
                    Slot("recommendedMixGroups", List("items", recommended.Select(m => (string)catalogue.Mixes[m]["group"]).Distinct().Select(g => (JsonNode)catalogue.MixGroupJson(g, baseUrl))));
                    Slot("recommendedMixes", List("items", Mixes(recommended)));
                    break;
                case "home":
                    Slot("defaultfeatures", catalogue.Root["viewfeatures"]?.DeepClone());
                    Slot("config", catalogue.Root["viewconfig"]?.DeepClone());
                    Slot("FeaturedCollections", List("musiccollectionlist", Products(catalogue.Albums.Values)));
                    Slot("radioStations", List("items", Mixes(mixes)));
                    break;
                case "user":
                    if (user == null)
                    {
                        return Reply.Error(401, "sign in for the user view");
                    }

                    // Billing is a stand-in that never subscribes anyone: the active features are the default ones.
                    Slot("defaultfeatures", catalogue.Root["viewfeatures"]?.DeepClone());
                    Slot("activefeatures", catalogue.Root["viewfeatures"]?.DeepClone());
                    Slot("config", catalogue.Root["viewconfig"]?.DeepClone());
                    Slot("subscriptions", Subscriptions(catalogue, territory, null));
                    lock (user)
                    {
                        Slot("profile", AccountEndpoints.Profile(user));
                        Slot("tasteFavorites", List("items", user.Relationships.Where(r => r.Key.StartsWith("favourite/")).Select(r => r.Value.DeepClone())));
                    }

                    break;
                default:
                    return Reply.Error(404, "no view " + name);
            }

            return Reply.Of(new JsonObject { ["territory"] = (string)territory["id"], ["exclusivity"] = territory["exclusivity"]?.DeepClone() ?? new JsonArray(), ["slots"] = slots });
        }

        /// <summary>
        /// The offerings priced in the territory (and listed for the platform, when one is named), each package at
        /// the territory's price, with no subscription (billing stands in unpaid), and the upsells among them.
        /// </summary>
        private static JsonObject Subscriptions(Catalogue catalogue, JsonObject territory, string platform)
        {
            var country = (string)territory["id"];
            var offerings = catalogue.Section("viewofferings").OfType<JsonObject>()
                .Where(o => o["prices"]?[country] != null && (platform == null || platform == "notset" || catalogue.Ids(o["platforms"]).Contains(platform)))
                .Select(o =>
                {
                    var offering = o.DeepClone().AsObject();
                    foreach (var package in (offering["packages"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                    {
                        package["price"] = o["prices"][country].DeepClone();
                    }

                    offering.Remove("prices");
                    offering.Remove("platforms");
                    offering["subscriptions"] = new JsonArray();
                    return offering;
                }).ToList();
            var ids = offerings.Select(o => (string)o["id"]).ToList();
            var upsells = new JsonObject();
            foreach (var upsell in catalogue.Root["viewupsells"]?.AsObject() ?? new JsonObject())
            {
                upsells[upsell.Key] = new JsonObject { ["offerings"] = new JsonArray(catalogue.Ids(upsell.Value).Where(ids.Contains).Select(i => (JsonNode)i).ToArray()) };
            }

            return new JsonObject { ["offerings"] = new JsonArray(offerings.ToArray()), ["upsells"] = upsells };
        }
    }
}
