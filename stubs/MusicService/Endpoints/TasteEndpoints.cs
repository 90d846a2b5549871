// Part of the stand-in for the music web service: the user's relationships to artists, genre taste, favourite
// genres and liked artists, kept per user in memory and checked against the catalogue.
using System.Globalization;
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService.Endpoints
{
    public static class TasteEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.MapPut("/users/{userId}/relationships/{type}/{entityId}", (string userId, string type, string entityId, HttpContext context, UserStore users, Catalogue catalogue) =>
                Add(users.UserFor(context, userId), type, catalogue.Artists.ContainsKey(entityId) ? entityId : null, context, catalogue));
            app.MapPost("/users/{userId}/relationships/{type}", (string userId, string type, HttpContext context, UserStore users, Catalogue catalogue) =>
                Add(users.UserFor(context, userId), type, catalogue.ArtistByName(context.Query("name")), context, catalogue));
            app.MapMethods("/users/{userId}/relationships/{type}/{entityId}", new[] { "GET", "HEAD" }, (string userId, string type, string entityId, HttpContext context, UserStore users, Catalogue catalogue) =>
                One(users.UserFor(context, userId), type, catalogue.Artists.ContainsKey(entityId) ? entityId : null, context, catalogue));
            app.MapMethods("/users/{userId}/relationships/{type}", new[] { "GET", "HEAD" }, (string userId, string type, HttpContext context, UserStore users, Catalogue catalogue) =>
                context.Query("name") != null
                    ? One(users.UserFor(context, userId), type, catalogue.ArtistByName(context.Query("name")), context, catalogue)
                    : List(users.UserFor(context, userId), new[] { type }, context, catalogue));
            app.MapGet("/users/{userId}/relationships", (string userId, HttpContext context, UserStore users, Catalogue catalogue) =>
                List(users.UserFor(context, userId), context.Request.Query["relationtype"].ToArray(), context, catalogue));
            app.MapDelete("/users/{userId}/relationships/{type}/{entityId}", (string userId, string type, string entityId, HttpContext context, UserStore users) =>
            {
                var user = users.UserFor(context, userId);

                lock (user)
                {
                    return user.Relationships.Remove(type + "/" + entityId) ? Reply.Status(204) : Reply.Error(404, "no such relationship");
                }
            });
            app.MapGet("/users/{userId}/taste/genres", GenreRelationships);
            app.MapPost("/users/{userId}/taste/genres", UpdateGenreRelationships);
            app.MapGet("/users/{userId}/genres/favourites", FavouriteGenres);
            app.MapPost("/users/{userId}/taste/subjecttypes/musicartist/relationships/like", LikeArtists);
        }

        /// <summary>PUT .../relationships/{type}/{entityId} or POST .../relationships/{type}/?name: 201 (new) or 200 (renewed) with the relationship; 404 for an unknown artist.</summary>
        private static IResult Add(UserState user, string type, string artistId, HttpContext context, Catalogue catalogue)
        {
            if (artistId == null)
            {
                return Reply.Error(404, "no such artist");
            }

            lock (user)
            {
                var created = Relate(user, type, artistId);
                return Reply.Of(RelationshipJson(user, artistId, new[] { type }, context, catalogue), created ? 201 : 200);
            }
        }

        /// <summary>GET or HEAD of one relationship (by id, or by ?name): 200 (GET: with it), 404 when none, 400 for an unknown artist.</summary>
        private static IResult One(UserState user, string type, string artistId, HttpContext context, Catalogue catalogue)
        {
            var head = HttpMethods.IsHead(context.Request.Method);
            if (artistId == null)
            {
                return head ? Reply.Status(400) : Reply.Error(400, "no such artist");
            }

            lock (user)
            {
                if (!user.Relationships.ContainsKey(type + "/" + artistId))
                {
                    return head ? Reply.Status(404) : Reply.Error(404, "no such relationship");
                }

                return head ? Reply.Status(200) : Reply.Of(RelationshipJson(user, artistId, new[] { type }, context, catalogue));
            }
        }

        /// <summary>
        /// GET .../relationships/[{type}/]?relationtype*&amp;entitytype&amp;startIndex&amp;itemsPerPage: one item per artist with the
        /// relations of the types asked (all when none), latest first; 404 when there are none.
        /// </summary>
        private static IResult List(UserState user, string[] types, HttpContext context, Catalogue catalogue)
        {
            var entityType = context.Query("entitytype");
            lock (user)
            {
                var relations = user.Relationships.Where(r => types.Length == 0 || types.Contains(r.Key.Split('/')[0]))
                    .Where(r => entityType == null || entityType == "musicartist")
                    .OrderByDescending(r => (string)r.Value["timestamp"]).ToList();
                var artists = relations.Select(r => r.Key.Split('/')[1]).Distinct().ToList();
                if (artists.Count == 0)
                {
                    return Reply.Error(404, "no relationships");
                }

                var start = context.QueryInt(0, "startindex");
                var page = artists.Skip(start).Take(context.QueryInt(10, Api.CountKeys))
                    .Select(a => (JsonNode)RelationshipJson(user, a, relations.Where(r => r.Key.EndsWith("/" + a)).Select(r => r.Key.Split('/')[0]), context, catalogue));
                return Reply.Of(new JsonObject { ["items"] = new JsonArray(page.ToArray()), ["paging"] = Api.Paging(artists.Count, start) });
            }
        }

        /// <summary>GET 2.x users/{userId}/taste/genres: {"items":[{"genre","relationtype","timestamp"}]}; 404 when there are none.</summary>
        private static IResult GenreRelationships(string userId, HttpContext context, UserStore users)
        {
            var user = users.UserFor(context, userId);

            lock (user)
            {
                return user.GenreRelationships.Count == 0
                    ? Reply.Error(404, "no genre relationships")
                    : Reply.Of(new JsonObject { ["items"] = new JsonArray(user.GenreRelationships.Values.Select(g => g.DeepClone()).ToArray()) });
            }
        }

        /// <summary>POST 2.x users/{userId}/taste/genres {"genreid":"like"|"unknown",...}: 204 ("unknown" removes the like); 400 for an unknown genre or type.</summary>
        private static async Task<IResult> UpdateGenreRelationships(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserFor(context, userId);

            var body = await context.ReadJsonAsync();
            if (body == null || body.Any(g => !catalogue.Genres.ContainsKey(g.Key) || ((string)g.Value != "like" && (string)g.Value != "unknown")))
            {
                return Reply.Error(400, "catalogue genre ids with like or unknown required");
            }

            lock (user)
            {
                foreach (var genre in body)
                {
                    if ((string)genre.Value == "like")
                    {
                        user.GenreRelationships[genre.Key] = new JsonObject { ["genre"] = genre.Key, ["relationtype"] = "like", ["timestamp"] = Now() };
                    }
                    else
                    {
                        user.GenreRelationships.Remove(genre.Key);
                    }
                }
            }

            return Reply.Status(204);
        }

        /// <summary>GET users/{userId}/genres/favourites/: the genres liked and those of favourite artists, the most counted first.</summary>
        private static IResult FavouriteGenres(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserFor(context, userId);

            List<string> genres;
            lock (user)
            {
                genres = user.GenreRelationships.Keys
                    .Concat(user.Relationships.Keys.Where(k => k.StartsWith("favourite/")).SelectMany(k => catalogue.Ids(catalogue.Artists.GetValueOrDefault(k.Substring(10))?["genres"])))
                    .ToList();
            }

            var ranked = genres.GroupBy(g => g).OrderByDescending(g => g.Count()).ThenBy(g => g.Key).Select(g => (JsonNode)catalogue.GenreJson(g.Key));
            return Reply.Of(new JsonObject { ["items"] = new JsonArray(ranked.ToArray()) });
        }

        /// <summary>POST .../taste/subjecttypes/musicartist/relationships/like {"type":"idlist","ids":[...]}: 200, each artist becomes a favourite; 400 (none kept) for an unknown artist.</summary>
        private static async Task<IResult> LikeArtists(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserFor(context, userId);

            var body = await context.ReadJsonAsync();
            if ((string)body?["type"] != "idlist" || body["ids"] is not JsonArray ids || ids.Any(id => !catalogue.Artists.ContainsKey((string)id ?? string.Empty)))
            {
                return Reply.Error(400, "an idlist of catalogue artists required");
            }

            lock (user)
            {
                foreach (var id in catalogue.Ids(ids))
                {
                    Relate(user, "favourite", id);
                }
            }

            return Reply.Status(200);
        }

        /// <summary>Records (or renews) a relation; true when it is new.</summary>
        private static bool Relate(UserState user, string type, string artistId)
        {
            var created = !user.Relationships.ContainsKey(type + "/" + artistId);
            user.Relationships[type + "/" + artistId] = new JsonObject { ["timestamp"] = Now() };
            return created;
        }

        /// <summary>{"territory","subject":artist,"relationtypes":{type:{"timestamp"}}} of the user's relations of those types with an artist.</summary>
        private static JsonObject RelationshipJson(UserState user, string artistId, IEnumerable<string> types, HttpContext context, Catalogue catalogue)
        {
            var relations = new JsonObject();
            foreach (var type in types.Where(t => user.Relationships.ContainsKey(t + "/" + artistId)))
            {
                relations[type] = user.Relationships[type + "/" + artistId].DeepClone();
            }

            return new JsonObject { ["territory"] = context.Country(), ["subject"] = catalogue.ArtistJson(artistId, context.BaseUrl()), ["relationtypes"] = relations };
        }

        private static string Now()
        {
            return DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
        }
    }
}
