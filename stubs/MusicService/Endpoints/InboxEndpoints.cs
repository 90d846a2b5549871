// Part of the stand-in for the music web service: inbox, devices, first-use data, variants, preferences, the
// mid-tier playlist and ads. Ads are a plain stand-in answering from Data/inbox.json.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService.Endpoints
{
    public static class InboxEndpoints
    {
        private const string PlaylistType = "application/vnd.garvato.playlist+json";
        private const string AdListType = "application/vnd.nokia.ent.adlist+json";
        private static readonly string[] ClientTypes = { "WindowsPhone8", "Windows8" };

        public static void Map(WebApplication app)
        {
            app.MapGet("/users/{userId}/inbox", Inbox);
            app.MapPut("/users/{userId}/inbox", MarkSeen);
            app.MapPost("/users/{userId}/devices/{deviceId}/notification", RegisterPush);
            app.MapPost("/users/{userId}/devices/{deviceId}", RegisterDevice);
            app.MapMethods("/devices/{deviceId}", new[] { "HEAD" }, DeviceStatus);
            app.MapGet("/devices/{deviceId}/ftu", Ftu);
            app.MapGet("/users/{userId}/variants", UserVariants);
            app.MapGet("/users/{userId}/preferences", Preferences);
            app.MapPut("/users/{userId}/preferences/{group}/{name?}", UpdatePreference);
            app.MapGet("/playlists/midtier", Playlist);
            app.MapPut("/playlists/midtier", UpdatePlaylist);
            app.MapGet("/users/{userId}/ads", Ads);
        }

        /// <summary>GET users/{uid}/inbox/?startIndex&amp;itemsPerPage&amp;read&amp;startdate&amp;enddate: the messages, newest first, with the user's read flags.</summary>
        private static IResult Inbox(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserFor(context, userId);

            var read = context.Query("read");
            var start = context.QueryDate("startdate");
            var end = context.QueryDate("enddate");
            List<JsonObject> messages;
            lock (user)
            {
                messages = catalogue.Section("inbox").OfType<JsonObject>()
                    .Select(m => Message(m, user.ReadInboxMessages.Contains((string)m["id"]), catalogue, context.BaseUrl()))
                    .ToList();
            }

            var filtered = messages
                .Where(m => read == null || ((bool)m["read"] ? "true" : "false") == read)
                .Where(m => Api.InDateRange((string)m["datetime"], start, end))
                .ToList();
            var startIndex = context.QueryInt(0, "startindex");
            var page = filtered.Skip(startIndex).Take(context.QueryInt(10, Api.CountKeys));
            return Reply.Of(new JsonObject
            {
                ["items"] = new JsonArray(page.Select(m => (JsonNode)m).ToArray()),
                ["paging"] = Api.Paging(filtered.Count, startIndex),
            });
        }

        /// <summary>A message of the data, dated from today, with its source artist, its subject (release, gig or gigs), links and thumbnails.</summary>
        private static JsonObject Message(JsonObject data, bool read, Catalogue catalogue, string baseUrl)
        {
            var id = (string)data["id"];
            var json = new JsonObject
            {
                ["id"] = id,
                ["datetime"] = DateTime.Today.AddDays((int)data["days"]).AddHours(9).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                ["read"] = read,
                ["message"] = new JsonObject { ["title"] = (string)data["title"], ["body"] = (string)data["body"] },
            };
            var source = catalogue.ItemJson((string)data["source"], baseUrl);
            if (source != null)
            {
                json["source"] = source;
            }

            var subjectType = (string)data["subject"]?["type"];
            var subjectId = (string)data["subject"]?["id"];
            if (subjectType == "musiccollection")
            {
                json["subject"] = catalogue.ProductJson(subjectId, baseUrl);
            }
            else if (subjectType == "event" && CatalogueEndpoints.GigJson(catalogue, subjectId, null) is JsonObject gig)
            {
                json["subject"] = gig;
            }
            else if (subjectType != null)
            {
                json["subject"] = new JsonObject { ["type"] = subjectType };
            }

            var target = subjectId ?? (string)data["source"];
            if (target != null)
            {
                json["links"] = new JsonArray(
                    new JsonObject { ["href"] = "garvato://" + subjectType + "/" + target, ["rel"] = "http://links.service.example/rel/app" },
                    new JsonObject { ["href"] = baseUrl + "links/" + target, ["rel"] = "http://links.service.example/rel/web" });
                json["thumbnails"] = Catalogue.Thumbnails(target, baseUrl);
            }

            return json;
        }

        /// <summary>PUT users/{uid}/inbox/?read=true: marks every message read; 204.</summary>
        private static IResult MarkSeen(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserFor(context, userId);

            if (context.Query("read") != "true")
            {
                return Reply.Error(400, "read=true is required");
            }

            lock (user)
            {
                user.ReadInboxMessages.UnionWith(catalogue.Section("inbox").Select(m => (string)m["id"]));
            }

            return Reply.Status(204);
        }

        /// <summary>POST users/{uid}/devices/{imei}/notification {clienttype, appid, notificationtoken, appversion}: 204, or 400.</summary>
        private static async Task<IResult> RegisterPush(string userId, string deviceId, HttpContext context, UserStore users)
        {
            var user = users.UserFor(context, userId);

            var body = await context.ReadJsonAsync();
            if (body == null || !ClientTypes.Contains((string)body["clienttype"]) || !Uri.TryCreate((string)body["notificationtoken"], UriKind.Absolute, out _))
            {
                return Reply.Error(400, "clienttype and an absolute notificationtoken are required");
            }

            lock (user)
            {
                user.PushRegistrations[deviceId] = body;
            }

            return Reply.Status(204);
        }

        /// <summary>POST 2.x users/{uid}/devices/{id} {app, platform, timezone, language, token}: registers the device; 204, or 400.</summary>
        private static async Task<IResult> RegisterDevice(string userId, string deviceId, HttpContext context, UserStore users)
        {
            var user = users.UserFor(context, userId);

            var body = await context.ReadJsonAsync();
            if (body == null)
            {
                return Reply.Error(400, "a JSON body is required");
            }

            lock (user)
            {
                user.Devices[deviceId] = body;
            }

            return Reply.Status(204);
        }

        /// <summary>HEAD devices/{id}/: 204 when the device is registered to the bearer's user, else 404.</summary>
        private static IResult DeviceStatus(string deviceId, HttpContext context, UserStore users)
        {
            var user = users.UserOf(context);
            if (user == null)
            {
                return Reply.Status(404);
            }

            lock (user)
            {
                return Reply.Status(user.Devices.ContainsKey(deviceId) ? 204 : 404);
            }
        }

        /// <summary>
        /// GET devices/{id}/ftu?mnc&amp;mcc&amp;platform&amp;usecallerip: the territory of the mcc (or of the caller's address), the
        /// sign-in experience of the platform and the device's variants; 404 with a body when there is no store there.
        /// </summary>
        private static IResult Ftu(string deviceId, HttpContext context, Catalogue catalogue)
        {
            var ftu = catalogue.Root["ftu"];
            var mcc = context.Query("mcc");
            var territory = mcc != null ? (string)ftu["territories"][mcc] : context.Query("usecallerip") == "true" ? (string)ftu["callerip"] : null;
            if (territory == null)
            {
                return Reply.Error(404, "no store in this territory");
            }

            return Reply.Of(new JsonObject
            {
                ["signinexperience"] = (string)ftu["signinexperience"][context.Query("platform") ?? string.Empty] ?? (string)ftu["defaultexperience"],
                ["variants"] = Variants(deviceId, catalogue),
                ["territory"] = territory,
            });
        }

        /// <summary>GET users/{uid}/variants?deviceid: the user's variants, or those of one of the user's devices (404 when not registered).</summary>
        private static IResult UserVariants(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserFor(context, userId);

            var deviceId = context.Query("deviceid");
            lock (user)
            {
                if (deviceId != null && !user.Devices.ContainsKey(deviceId))
                {
                    return Reply.Error(404, "device not registered to this user");
                }
            }

            return Reply.Of(new JsonObject { ["variants"] = Variants(deviceId ?? user.Id, catalogue) });
        }

        /// <summary>For each variant of the data, the option picked by a stable hash of the subject (device or user id) and the variant name.</summary>
        private static JsonObject Variants(string subject, Catalogue catalogue)
        {
            var variants = new JsonObject();
            foreach (var variant in catalogue.Root["uservariants"].AsObject())
            {
                var options = variant.Value.AsArray();
                var hash = SHA1.HashData(Encoding.UTF8.GetBytes(subject + "/" + variant.Key));
                variants[variant.Key] = (string)options[hash[0] % options.Count];
            }

            return variants;
        }

        /// <summary>GET users/{uid}/preferences: {"value": the default groups overlaid with the user's}.</summary>
        private static IResult Preferences(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserFor(context, userId);

            var value = catalogue.Root["preferencedefaults"].DeepClone().AsObject();
            lock (user)
            {
                foreach (var group in user.Preferences)
                {
                    value[group.Key] = group.Value.DeepClone();
                }
            }

            return Reply.Of(new JsonObject { ["value"] = value });
        }

        /// <summary>
        /// PUT users/{uid}/preferences/{group}[/{name}] {"value": v}: sets the named preference of an object group, or, with no name,
        /// every preference of an object group (a non-object value) or the whole group; 204, 404 for an unknown group or name, 400.
        /// </summary>
        private static async Task<IResult> UpdatePreference(string userId, string group, string name, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserFor(context, userId);

            var value = (await context.ReadJsonAsync())?["value"];
            var defaults = catalogue.Root["preferencedefaults"][group];
            if (value == null)
            {
                return Reply.Error(400, "a value is required");
            }

            if (defaults == null)
            {
                return Reply.Error(404, "unknown preference group");
            }

            lock (user)
            {
                var current = user.Preferences.TryGetValue(group, out var stored) ? stored : defaults.DeepClone();
                if (name != null)
                {
                    if (current is not JsonObject named || !named.ContainsKey(name))
                    {
                        return Reply.Error(404, "unknown preference");
                    }

                    named[name] = value.DeepClone();
                }
                else if (current is JsonObject all && value is not JsonObject)
                {
                    foreach (var key in all.Select(p => p.Key).ToList())
                    {
                        all[key] = value.DeepClone();
                    }
                }
                else
                {
                    current = value.DeepClone();
                }

                user.Preferences[group] = current;
            }

            return Reply.Status(204);
        }

        /// <summary>GET playlists/midtier?territory (If-None-Match): the bearer's playlist with its ETag; 304 when unchanged, 404 when none.</summary>
        private static IResult Playlist(HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserOf(context);
            if (user == null)
            {
                return Reply.Error(401, "a user token is required");
            }

            List<string> ids;
            string etag;
            lock (user)
            {
                ids = user.MidTierPlaylist?.ToList();
                etag = "v" + user.MidTierPlaylistVersion;
            }

            if (ids == null)
            {
                return Reply.Error(404, "no playlist", PlaylistType);
            }

            if (context.Unchanged(etag))
            {
                return Reply.Status(304);
            }

            var items = ids.Select(id =>
            {
                var track = catalogue.Tracks.ContainsKey(id) ? catalogue.ProductJson(id, context.BaseUrl()) : new JsonObject { ["type"] = "musictrack", ["id"] = id };
                track["visible"] = catalogue.Tracks.ContainsKey(id);
                return (JsonNode)track;
            });
            return Reply.Of(new JsonObject { ["items"] = new JsonArray(items.ToArray()) }, 200, PlaylistType);
        }

        /// <summary>PUT playlists/midtier {"items": [ids], ...}: replaces the bearer's playlist; 204 with the new ETag, or 400.</summary>
        private static async Task<IResult> UpdatePlaylist(HttpContext context, UserStore users)
        {
            var user = users.UserOf(context);
            if (user == null)
            {
                return Reply.Error(401, "a user token is required");
            }

            var items = (await context.ReadJsonAsync())?["items"] as JsonArray;
            if (items == null)
            {
                return Reply.Error(400, "items are required");
            }

            lock (user)
            {
                user.MidTierPlaylist = items.Select(i => (string)i).ToList();
                user.MidTierPlaylistVersion++;
                context.Response.Headers.ETag = "v" + user.MidTierPlaylistVersion;
            }

            return Reply.Status(204);
        }

        /// <summary>
        /// GET users/{uid}/ads?adtype&amp;trigger&amp;platform&amp;count&amp;w&amp;h&amp;mixid&amp;opaqueid...: the ads of the data of that
        /// type (any type for none or unspecified), banners only when they fit w x h, at most count (default 1); tracking links
        /// carry the platform, mix and opaque id.
        /// </summary>
        private static IResult Ads(HttpContext context, Catalogue catalogue)
        {
            var type = context.Query("adtype");
            var width = context.QueryInt(int.MaxValue, "w");
            var height = context.QueryInt(int.MaxValue, "h");
            var ads = catalogue.Section("adinventory").OfType<JsonObject>()
                .Where(a => type == null || type == "none" || type == "unspecified" || (string)a["type"] == type)
                .Where(a => ((int?)a["width"] ?? 0) <= width && ((int?)a["height"] ?? 0) <= height)
                .Take(context.QueryInt(1, "count"))
                .Select(a =>
                {
                    var tracking = (string)a["trackinguri"] + "?platform=" + Uri.EscapeDataString(context.Query("platform") ?? "notset")
                        + (context.Query("mixid") is string mix ? "&mixid=" + Uri.EscapeDataString(mix) : string.Empty)
                        + (context.Query("opaqueid") is string opaque ? "&opaqueid=" + Uri.EscapeDataString(opaque) : string.Empty);
                    return (JsonNode)new JsonObject
                    {
                        ["type"] = (string)a["type"],
                        ["contenturi"] = (string)a["contenturi"],
                        ["clickthroughuri"] = (string)a["clickthroughuri"],
                        ["trackinguri"] = tracking,
                        ["impressiontrackers"] = a["impressiontrackers"].DeepClone(),
                    };
                });
            return Reply.Of(new JsonObject { ["ads"] = new JsonArray(ads.ToArray()) }, 200, AdListType);
        }
    }
}
