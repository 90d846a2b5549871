// Part of the stand-in for the music web service: catalogue and content, answered from the data file
// by the ids, names, terms and locations sent.
using System.Globalization;
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService.Endpoints
{
    public static class CatalogueEndpoints
    {
        /// <summary>Gigs nearer than this count as "near" a location.</summary>
        private const double NearKm = 500;

        public static void Map(WebApplication app)
        {
            app.MapPost("/items", Items);
            app.MapGet("/suggestions/musicartist", Suggestions);
            app.MapGet("/products/lyrics", Lyrics);
            app.MapGet("/creators/{artistId}/tweets", Tweets);
            app.MapGet("/events/recommendations", Gigs);
            app.MapGet("/events/{gigId}", (string gigId, HttpContext context, Catalogue catalogue) =>
            {
                var gig = GigJson(catalogue, gigId, Location(context));
                return gig == null ? Reply.Error(404, "no gig " + gigId) : Reply.Of(gig);
            });
            app.MapGet("/tsandcs", (Catalogue catalogue) => Reply.Of(catalogue.Root["tsandcs"].DeepClone()));
            app.MapGet("/clients/{clientId}/versions", Versions);
            app.MapGet("/products/{productId}/links/{platform}", StoreLinks);
            app.MapPost("/users/{userId}/links", ShareLink);
            app.MapGet("/links/{linkId}", (string linkId, UserStore users) =>
                users.Links.TryGetValue(linkId, out var link) ? Reply.Of(link.DeepClone(), 200, "application/vnd.nokia.ent.linkdata+json") : Reply.Error(404, "no link " + linkId));
        }

        /// <summary>POST items {"ids":[...],"view"?}: the items found, typed, in the order asked.</summary>
        private static async Task<IResult> Items(HttpContext context, Catalogue catalogue)
        {
            var body = await context.ReadJsonAsync();
            if (body?["ids"] is not JsonArray ids)
            {
                return Reply.Error(400, "ids required");
            }

            var items = ids.Select(id => (JsonNode)catalogue.ItemJson((string)id, context.BaseUrl())).Where(i => i != null).ToArray();
            return Reply.Of(new JsonObject { ["items"] = new JsonArray(items) });
        }

        /// <summary>GET suggestions/musicartist?q&amp;maxitems: artists whose name contains the term, those starting with it first.</summary>
        private static IResult Suggestions(HttpContext context, Catalogue catalogue)
        {
            var term = context.Query("q");
            if (term == null)
            {
                return Reply.Error(400, "q required");
            }

            var found = catalogue.Artists.Values
                .Where(a => ((string)a["name"]).Contains(term, StringComparison.OrdinalIgnoreCase))
                .OrderBy(a => ((string)a["name"]).StartsWith(term, StringComparison.OrdinalIgnoreCase) ? 0 : 1).ThenBy(a => (string)a["name"])
                .Take(context.QueryInt(10, Api.CountKeys))
                .Select(a => (JsonNode)catalogue.ArtistJson((string)a["id"], context.BaseUrl()));
            return Reply.Of(new JsonObject { ["items"] = new JsonArray(found.ToArray()) });
        }

        /// <summary>GET products/lyrics/?artist&amp;title&amp;duration&amp;id: the track's lyrics (by id, else by artist and title), 404 when none.</summary>
        private static IResult Lyrics(HttpContext context, Catalogue catalogue)
        {
            var id = context.Query("id");
            var artist = context.Query("artist");
            var title = context.Query("title");
            var track = id != null && catalogue.Tracks.ContainsKey(id) ? id : catalogue.TrackByName(title, artist);
            var lyrics = catalogue.Section("lyrics").FirstOrDefault(l => track != null && (string)l["track"] == track);
            if (lyrics == null)
            {
                return Reply.Error(404, "no lyrics");
            }

            var reply = lyrics.DeepClone().AsObject();
            reply.Remove("track");
            return Reply.Of(reply);
        }

        /// <summary>GET creators/{artistId}/tweets/?itemsperpage: the artist's tweets, newest first; 404 for an unknown artist.</summary>
        private static IResult Tweets(string artistId, HttpContext context, Catalogue catalogue)
        {
            if (!catalogue.Artists.ContainsKey(artistId))
            {
                return Reply.Error(404, "no artist " + artistId);
            }

            var tweets = catalogue.Section("tweets").Where(t => (string)t["artist"] == artistId)
                .OrderByDescending(t => (string)t["datetime"])
                .Take(context.QueryInt(int.MaxValue, Api.CountKeys))
                .Select(t =>
                {
                    var tweet = t.DeepClone().AsObject();
                    tweet.Remove("artist");
                    return (JsonNode)tweet;
                });
            return Reply.Of(new JsonObject { ["items"] = new JsonArray(tweets.ToArray()) }, 200, "application/vnd.nokia.ent.tweetlist+json");
        }

        /// <summary>
        /// GET events/recommendations/?location&amp;itemsperpage then one of q | artist | startindex+creatorid |
        /// startindex+venueid, then filterby=location, startdate, enddate. With no criterion, or with filterby, only
        /// gigs near the location; nearest first.
        /// </summary>
        private static IResult Gigs(HttpContext context, Catalogue catalogue)
        {
            var location = Location(context);
            if (location == null)
            {
                return Reply.Error(400, "location required");
            }

            var q = context.Query("q");
            var artist = context.Query("artist");
            var creatorId = context.Query("creatorid");
            var venueId = context.Query("venueid");
            var start = context.QueryDate("startdate");
            var end = context.QueryDate("enddate");
            var nearOnly = context.Query("filterby") != null || (q ?? artist ?? creatorId ?? venueId) == null;

            var gigs = catalogue.Gigs.Keys.Select(id => GigJson(catalogue, id, location))
                .Where(g => q == null || Text(g).Contains(q, StringComparison.OrdinalIgnoreCase))
                .Where(g => artist == null || g["performers"].AsArray().Any(p => string.Equals((string)p["name"], artist, StringComparison.OrdinalIgnoreCase)))
                .Where(g => creatorId == null || g["performers"].AsArray().Any(p => (string)p["id"] == creatorId))
                .Where(g => venueId == null || (string)g["venue"]["id"] == venueId)
                .Where(g => !nearOnly || (int)g["venue"]["distance"] <= NearKm)
                .Where(g => Api.InDateRange((string)g["starttime"], start, end))
                .OrderBy(g => (int)g["venue"]["distance"]).ThenBy(g => (string)g["starttime"])
                .Skip(context.QueryInt(0, "startindex"))
                .Take(context.QueryInt(int.MaxValue, Api.CountKeys));
            return Reply.Of(new JsonObject { ["items"] = new JsonArray(gigs.ToArray()) });

            static string Text(JsonObject gig)
            {
                return (string)gig["name"] + " " + (string)gig["venue"]["name"] + " " + (string)gig["venue"]["city"] + " " + string.Join(" ", gig["performers"].AsArray().Select(p => (string)p["name"]));
            }
        }

        /// <summary>GET clients/{clientId}/versions/?lang&amp;version: "mandatory" below the minimum, "optional" below the latest, else 204.</summary>
        private static IResult Versions(HttpContext context, Catalogue catalogue)
        {
            var data = catalogue.Root["clientversions"];
            var latest = new Version((string)data["latest"]);
            if (!Version.TryParse(context.Query("version"), out var current))
            {
                current = new Version(0, 0);
            }

            if (current >= latest)
            {
                return Reply.Status(204);
            }

            var kind = current < new Version((string)data["minimum"]) ? "mandatory" : "optional";
            return Reply.Of(new JsonObject { [kind] = new JsonObject { ["version"] = latest.ToString(), ["description"] = (string)data["description"] } });
        }

        /// <summary>GET products/{productId}/links/{platform}/: the platform's store links for a known product.</summary>
        private static IResult StoreLinks(string productId, string platform, HttpContext context, Catalogue catalogue)
        {
            var templates = catalogue.Root["storelinks"]?[platform.ToLowerInvariant()] as JsonArray;
            if (templates == null || catalogue.ItemJson(productId, string.Empty) == null)
            {
                return Reply.Error(404, "no links for " + productId + " on " + platform);
            }

            var cc = context.Country() ?? "gb";
            var links = templates.Select(t => (JsonNode)new JsonObject
            {
                ["rel"] = (string)t["rel"],
                ["href"] = ((string)t["href"]).Replace("{id}", Uri.EscapeDataString(productId)).Replace("{cc}", cc),
            });
            return Reply.Of(new JsonObject { ["links"] = new JsonArray(links.ToArray()) }, 200, "application/vnd.garvato.links+json");
        }

        /// <summary>POST users/{userId}/links/ {"type":"linkdata","seeds":[...],"paramhash"?,"product"?}: 201 {"uri","id"}, remembered by id.</summary>
        private static async Task<IResult> ShareLink(string userId, HttpContext context, UserStore users)
        {
            var body = await context.ReadJsonAsync();
            if ((string)body?["type"] != "linkdata" || body["seeds"] is not JsonArray { Count: > 0 })
            {
                return Reply.Error(400, "linkdata with seeds required");
            }

            var id = UserStore.NewId(6);
            body["userid"] = userId;
            users.Links[id] = body;
            var uri = context.BaseUrl() + "links/" + id;
            return Reply.Of(new JsonObject { ["uri"] = uri, ["id"] = id }, 201, "application/vnd.nokia.ent.linkdata+json");
        }

        /// <summary>A gig with its venue (and the distance from the location when given) and performers, or null.</summary>
        internal static JsonObject GigJson(Catalogue catalogue, string id, double[] location)
        {
            if (!catalogue.Gigs.TryGetValue(id, out var gig) || !catalogue.Venues.TryGetValue((string)gig["venue"], out var venueData))
            {
                return null;
            }

            var venue = venueData.DeepClone().AsObject();
            if (location != null)
            {
                venue["distance"] = (int)Math.Round(Catalogue.DistanceKm(location[0], location[1], (double)venue["latitude"], (double)venue["longitude"]));
            }

            var start = DateTime.Today.AddDays((int)gig["days"]).Add(TimeSpan.Parse((string)gig["time"], CultureInfo.InvariantCulture));
            return new JsonObject
            {
                ["id"] = id,
                ["name"] = (string)gig["name"],
                ["type"] = "event",
                ["provider"] = "stand-in",
                ["hastickets"] = (bool?)gig["hastickets"] ?? false,
                ["dateonly"] = (bool?)gig["dateonly"] ?? false,
                ["starttime"] = start.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                ["venue"] = venue,
                ["providers"] = gig["providers"]?.DeepClone() ?? new JsonArray(),
                ["performers"] = new JsonArray(catalogue.Ids(gig["performers"]).Where(catalogue.Artists.ContainsKey)
                    .Select(a => (JsonNode)new JsonObject { ["id"] = a, ["name"] = (string)catalogue.Artists[a]["name"] }).ToArray()),
            };
        }

        /// <summary>The "location" query value ("lat,lng", invariant) as {lat, lng}, or null when missing, malformed or 0,0.</summary>
        private static double[] Location(HttpContext context)
        {
            var parts = (context.Query("location") ?? string.Empty).Split(',');
            if (parts.Length == 2
                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng)
                && (lat != 0 || lng != 0))
            {
                return new[] { lat, lng };
            }

            return null;
        }
    }
}
