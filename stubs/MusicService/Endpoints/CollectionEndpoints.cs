// Part of the stand-in for the music web service: the user collection and the user's products, kept per
// user in memory; ids are checked against the catalogue and uploaded songs are matched to its tracks.
using System.Globalization;
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService.Endpoints
{
    public static class CollectionEndpoints
    {
        private const string FatType = "application/vnd.garvato.collection.fat+json";

        public static void Map(WebApplication app)
        {
            app.MapGet("/users/{userId}/collection", Get);
            app.MapPost("/users/{userId}/collection", Change);
            app.MapPut("/users/{userId}/collection", Upload);
            app.MapGet("/users/{userId}/products", Products);
            app.MapGet("/users/{userId}/products/{productId}", (string userId, string productId, HttpContext context, UserStore users, Catalogue catalogue) =>
            {
                var user = users.UserFor(context, userId);

                lock (user)
                {
                    return user.Collection.Contains(productId)
                        ? Reply.Of(UserProduct(user, productId, catalogue, context.BaseUrl()), 200, "application/vnd.nokia.ent.product+json")
                        : Reply.Error(404, "no product " + productId + " in the collection");
                }
            });
        }

        /// <summary>
        /// GET 2.x users/{userId}/collection/?territory: the ids (with the fat Accept type, the items) and an ETag; 304 when
        /// If-None-Match holds that ETag; 404 when empty. On 1.x (browse): the batch upload settings.
        /// </summary>
        private static IResult Get(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserFor(context, userId);

            if ((string)context.Items[MusicServiceApp.VersionKey] != "2.x")
            {
                return Reply.Of(catalogue.Root["batchupload"].DeepClone(), 200, "application/vnd.nokia.ent.usercollection+json");
            }

            lock (user)
            {
                if (context.Unchanged(ETag(user)))
                {
                    return Reply.Status(304);
                }

                if (user.Collection.Count == 0)
                {
                    return Reply.Error(404, "the collection is empty");
                }

                var fat = ((string)context.Request.Headers.Accept ?? string.Empty).Contains(FatType);
                var items = user.Collection.Select(id => (JsonNode)(fat ? catalogue.ItemJson(id, context.BaseUrl()) : new JsonObject { ["id"] = id }));
                return Reply.Of(new JsonObject { ["items"] = new JsonArray(items.ToArray()), ["paging"] = Api.Paging(user.Collection.Count, 0) }, 200, fat ? FatType : Reply.Json);
            }
        }

        /// <summary>POST 2.x users/{userId}/collection/ {"type":"collectionchanges","items":[{"action","ids"}]}: 204 with the new ETag; 400 for an unknown id or action.</summary>
        private static async Task<IResult> Change(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserFor(context, userId);

            var body = await context.ReadJsonAsync();
            if ((string)body?["type"] != "collectionchanges" || body["items"] is not JsonArray changes)
            {
                return Reply.Error(400, "collectionchanges with items required");
            }

            foreach (var change in changes)
            {
                var action = (string)change?["action"];
                if ((action != "add" && action != "delete") || change["ids"] is not JsonArray ids || ids.Any(id => catalogue.ProductJson((string)id, string.Empty) == null))
                {
                    return Reply.Error(400, "each change needs add or delete and catalogue product ids");
                }
            }

            lock (user)
            {
                foreach (var change in changes)
                {
                    foreach (var id in catalogue.Ids(change["ids"]))
                    {
                        if ((string)change["action"] == "delete")
                        {
                            user.Collection.Remove(id);
                            user.CollectionAdded.Remove(id);
                        }
                        else if (!user.Collection.Contains(id))
                        {
                            Add(user, id);
                        }
                    }
                }

                context.Response.Headers.ETag = ETag(user);
            }

            return Reply.Status(204);
        }

        /// <summary>
        /// PUT 1.x users/{userId}/collection/ {"type":"rawmediadata","finalbatch":"true"|"false","items":[{"performer","takenfrom","name","playcount","genre"}]}:
        /// 202; the final batch adds the catalogue tracks of the songs uploaded (same name and performer) to the collection.
        /// </summary>
        private static async Task<IResult> Upload(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserFor(context, userId);

            var body = await context.ReadJsonAsync();
            if ((string)body?["type"] != "rawmediadata" || body["items"] is not JsonArray songs)
            {
                return Reply.Error(400, "rawmediadata with items required");
            }

            lock (user)
            {
                user.UploadedSongs.AddRange(songs.OfType<JsonObject>());
                if ((string)body["finalbatch"] == "true")
                {
                    var found = user.UploadedSongs.Select(song => catalogue.TrackByName((string)song["name"], (string)song["performer"])).Where(id => id != null);
                    foreach (var id in found.Distinct().Where(id => !user.Collection.Contains(id)).ToList())
                    {
                        Add(user, id);
                    }

                    user.UploadedSongs.Clear();
                }
            }

            return Reply.Status(202);
        }

        /// <summary>
        /// GET users/{userId}/products/?startIndex&amp;itemsPerPage&amp;category (album, track)&amp;orderby (title, artist, genre)&amp;sortorder
        /// (asc, desc)&amp;usagetype: the collection's products with their usage history; all are "subscription" use.
        /// </summary>
        private static IResult Products(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserFor(context, userId);

            var categories = context.Request.Query["category"].Select(c => c == "album" ? "musiccollection" : "music" + c).ToList();
            var usage = context.Query("usagetype");
            List<JsonObject> products;
            lock (user)
            {
                products = user.Collection.Select(id => UserProduct(user, id, catalogue, context.BaseUrl()))
                    .Where(p => categories.Count == 0 || categories.Contains((string)p["type"]))
                    .Where(p => usage == null || usage == "subscription")
                    .ToList();
            }

            Func<JsonObject, string> key = context.Query("orderby") switch
            {
                "title" => p => (string)p["name"],
                "artist" => p => (string)p["creators"]["performers"][0]["name"],
                "genre" => p => (string)p["genres"][0]["name"],
                _ => null,
            };
            IEnumerable<JsonObject> ordered = key == null ? products : products.OrderBy(key, StringComparer.OrdinalIgnoreCase);
            if (context.Query("sortorder") == "desc")
            {
                ordered = ordered.Reverse();
            }

            var start = context.QueryInt(0, "startindex");
            var page = ordered.Skip(start).Take(context.QueryInt(10, Api.CountKeys)).Select(p => (JsonNode)p);
            return Reply.Of(new JsonObject { ["items"] = new JsonArray(page.ToArray()), ["paging"] = Api.Paging(products.Count, start) });
        }

        /// <summary>The catalogue product with its usage history (when added; no redownloads).</summary>
        private static JsonObject UserProduct(UserState user, string id, Catalogue catalogue, string baseUrl)
        {
            var product = catalogue.ProductJson(id, baseUrl);
            product["usagehistory"] = new JsonArray(new JsonObject { ["dateadded"] = user.CollectionAdded.GetValueOrDefault(id).ToString("o", CultureInfo.InvariantCulture), ["redownloads"] = 0 });
            return product;
        }

        private static void Add(UserState user, string id)
        {
            user.Collection.Add(id);
            user.CollectionAdded[id] = DateTime.UtcNow;
        }

        /// <summary>The collection's ETag: a hash of its ids in order.</summary>
        private static string ETag(UserState user)
        {
            return Catalogue.ParameterHash(new JsonArray(user.Collection.Select(id => (JsonNode)id).ToArray()));
        }
    }
}
