// Part of the stand-in for the music web service: mixes of a group, radio stations and play sessions,
// computed from the catalogue; sessions and their options are kept per user, and a session started with ad
// parameters puts a VAST ad (Data/radio.json, "sessionads") before the tracks of each step.
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService.Endpoints
{
    public static class RadioEndpoints
    {
        private static readonly string[] Qualities = { "high", "mid", "low", "clip" };

        public static void Map(WebApplication app)
        {
            app.MapGet("/mixes/groups/{groupId}", Mixes);
            app.MapGet("/radio/stations/{mixId}", (string mixId, HttpContext context, Catalogue catalogue) =>
            {
                var mix = catalogue.MixJson(mixId, context.BaseUrl());
                return mix == null ? Reply.Error(404, "no mix " + mixId) : Reply.Of(mix, 200, "application/vnd.nokia.ent.radiostation+json");
            });
            app.MapGet("/radio", ArtistRadio);
            app.MapPost("/users/{userId}/mix/sessions", StartSession);
            app.MapGet("/users/{userId}/mix/sessions/{sessionId}", (string userId, string sessionId, HttpContext context, Catalogue catalogue, UserStore users) =>
                Session(userId, sessionId, null, context, catalogue, users));
            app.MapPut("/users/{userId}/mix/sessions/{sessionId}", async (string userId, string sessionId, HttpContext context, Catalogue catalogue, UserStore users) =>
                Session(userId, sessionId, await context.ReadJsonAsync() ?? new JsonObject(), context, catalogue, users));
        }

        /// <summary>The artists that seeds name: artistid, artistname, and the seeds of a mixid's mix.</summary>
        internal static List<string> SeedArtists(Catalogue catalogue, JsonArray seeds)
        {
            var found = new List<string>();
            foreach (var seed in (seeds ?? new JsonArray()).OfType<JsonObject>())
            {
                var id = (string)seed["id"];
                switch ((string)seed["type"])
                {
                    case "artistid":
                        found.Add(catalogue.Artists.ContainsKey(id ?? string.Empty) ? id : null);
                        break;
                    case "artistname":
                        found.Add(catalogue.ArtistByName((string)seed["name"]));
                        break;
                    case "mixid":
                        found.AddRange(catalogue.Mixes.TryGetValue(id ?? string.Empty, out var mix) ? SeedArtists(catalogue, mix["seeds"] as JsonArray) : new List<string>());
                        break;
                }
            }

            return found.Where(a => a != null).Distinct().ToList();
        }

        /// <summary>GET mixes/groups/{id}/?startindex&amp;itemsperpage: a page of the group's mixes with paging; 404 for an unknown group.</summary>
        private static IResult Mixes(string groupId, HttpContext context, Catalogue catalogue)
        {
            if (!catalogue.MixGroups.ContainsKey(groupId))
            {
                return Reply.Error(404, "no mix group " + groupId);
            }

            var ids = catalogue.Mixes.Values.Where(m => (string)m["group"] == groupId).Select(m => (string)m["id"]).ToList();
            var start = Math.Max(0, context.QueryInt(0, "startindex"));
            var page = ids.Skip(start).Take(context.QueryInt(10, Api.CountKeys)).Select(id => (JsonNode)catalogue.MixJson(id, context.BaseUrl()));
            return Reply.Of(new JsonObject
            {
                ["items"] = new JsonArray(page.ToArray()),
                ["paging"] = Api.Paging(ids.Count, start),
            });
        }

        /// <summary>GET radio/?artist=..(repeated): a station seeded by the artists found; 400 without names, 404 when none is known.</summary>
        private static IResult ArtistRadio(HttpContext context, Catalogue catalogue)
        {
            var names = context.Request.Query["artist"].Where(n => !string.IsNullOrWhiteSpace(n)).ToList();
            if (names.Count == 0)
            {
                return Reply.Error(400, "artist required");
            }

            var artists = names.Select(catalogue.ArtistByName).Where(a => a != null).Distinct().ToList();
            if (artists.Count == 0)
            {
                return Reply.Error(404, "no artist named " + string.Join(", ", names));
            }

            var parameters = new JsonObject { ["seeds"] = new JsonArray(artists.Select(a => (JsonNode)new JsonObject { ["type"] = "artistid", ["id"] = a }).ToArray()) };
            var hash = Catalogue.ParameterHash(parameters);
            return Reply.Of(new JsonObject
            {
                ["id"] = "ar" + hash,
                ["name"] = RadioName(catalogue, artists),
                ["thumbnails"] = Catalogue.Thumbnails(artists[0], context.BaseUrl()),
                ["prerelease"] = false,
                ["parameters"] = parameters,
                ["paramhash"] = hash,
                ["featuredartists"] = new JsonArray(artists.Select(a => (JsonNode)catalogue.ArtistJson(a, context.BaseUrl())).ToArray()),
            });
        }

        /// <summary>
        /// POST users/{uid}/mix/sessions/ {"seeds","options"?,"adparams"?} or {"linkid"} (a sharing link's seeds): a new
        /// session and its step 0. 401 for another user, 400 without seeds, 404 for an unknown link or seeds with no tracks.
        /// </summary>
        private static async Task<IResult> StartSession(string userId, HttpContext context, Catalogue catalogue, UserStore users)
        {
            var user = users.UserFor(context, userId);

            var body = await context.ReadJsonAsync() ?? new JsonObject();
            var source = body;
            if (body.ContainsKey("linkid") && !users.Links.TryGetValue((string)body["linkid"] ?? string.Empty, out source))
            {
                return Reply.Error(404, "no link " + (string)body["linkid"]);
            }

            if (source["seeds"] is not JsonArray seeds)
            {
                return Reply.Error(400, "seeds or linkid required");
            }

            var artists = SeedArtists(catalogue, seeds);
            var mix = seeds.OfType<JsonObject>().Where(s => (string)s["type"] == "mixid").Select(s => catalogue.Mixes.GetValueOrDefault((string)s["id"] ?? string.Empty)).FirstOrDefault(m => m != null);
            var session = new JsonObject
            {
                ["name"] = mix != null ? (string)mix["name"] : RadioName(catalogue, artists),
                ["seeds"] = seeds.DeepClone(),
                ["options"] = source["options"]?.DeepClone(),
                ["adparams"] = body["adparams"]?.DeepClone(),
            };
            var playlist = Playlist(catalogue, session, artists);
            if (playlist.Count == 0)
            {
                return Reply.Error(404, "no tracks for these seeds");
            }

            var id = UserStore.NewId(8);
            lock (user)
            {
                user.PlaySessions[id] = session;
            }

            return Reply.Of(SessionJson(id, session, artists, playlist, 0, context, catalogue));
        }

        /// <summary>
        /// GET (options null) or PUT {"options"?} users/{uid}/mix/sessions/{id}?step: the step's items, after the PUT has
        /// replaced the session's options ({} drops them). 401 for another user, 404 for an unknown session.
        /// </summary>
        private static IResult Session(string userId, string sessionId, JsonObject update, HttpContext context, Catalogue catalogue, UserStore users)
        {
            var user = users.UserFor(context, userId);

            JsonObject session;
            lock (user)
            {
                if (!user.PlaySessions.TryGetValue(sessionId, out session))
                {
                    return Reply.Error(404, "no session " + sessionId);
                }

                if (update != null)
                {
                    session["options"] = update["options"]?.DeepClone();
                }

                session = session.DeepClone().AsObject();
            }

            var artists = SeedArtists(catalogue, session["seeds"] as JsonArray);
            return Reply.Of(SessionJson(sessionId, session, artists, Playlist(catalogue, session, artists), Math.Max(0, context.QueryInt(0, "step")), context, catalogue));
        }

        /// <summary>The name of a station of the artists: their names joined by " &amp; ", then " Radio".</summary>
        private static string RadioName(Catalogue catalogue, List<string> artists)
        {
            return string.Join(" & ", artists.Select(a => (string)catalogue.Artists[a]["name"])) + " Radio";
        }

        /// <summary>
        /// The session's track ids: tracks of the seed artists, then (unless mode "seedonly") tracks sharing a genre
        /// with them, those first in mode "adventurous"; only tracks of the option genres (ids or names) when given.
        /// artists: the session's SeedArtists.
        /// </summary>
        private static List<string> Playlist(Catalogue catalogue, JsonObject session, List<string> artists)
        {
            var mode = (string)session["options"]?["mode"];
            var genres = catalogue.Ids(session["options"]?["genres"]).ToList();
            var seedGenres = artists.SelectMany(a => catalogue.Ids(catalogue.Artists[a]["genres"])).ToHashSet();
            var tracks = catalogue.Tracks.Values
                .Where(t => genres.Count == 0 || catalogue.Ids(t["genres"]).Any(g => genres.Contains(g) || genres.Contains((string)catalogue.Genres[g]["name"], StringComparer.OrdinalIgnoreCase)))
                .ToList();
            var fromSeeds = tracks.Where(t => catalogue.Ids(t["artists"]).Any(artists.Contains)).ToList();
            var similar = mode == "seedonly" ? new List<JsonObject>() : tracks.Except(fromSeeds).Where(t => catalogue.Ids(t["genres"]).Any(seedGenres.Contains)).ToList();
            return (mode == "adventurous" ? similar.Concat(fromSeeds) : fromSeeds.Concat(similar)).Select(t => (string)t["id"]).ToList();
        }

        /// <summary>
        /// A step of a session: up to itemsperpage tracks of the endless (looping) playlist from track step x itemsperpage, each with a
        /// media link ("standardsource") of the best quality asked; an ads session starts the step with an ad whose
        /// impression links carry the device's ad id and platform. prerelease = the preview mode was asked. artists and
        /// playlist: the session's SeedArtists and Playlist.
        /// </summary>
        private static JsonObject SessionJson(string id, JsonObject session, List<string> artists, List<string> playlist, int step, HttpContext context, Catalogue catalogue)
        {
            var baseUrl = context.BaseUrl();
            var pageSize = Math.Max(1, context.QueryInt(10, Api.CountKeys));
            var asked = context.Request.Query["quality"].ToList();
            var profile = Qualities.FirstOrDefault(asked.Contains) ?? "low";
            var items = new JsonArray();
            var ads = catalogue.Section("sessionads");
            if (session["adparams"] is JsonObject adParams && ads.Count > 0)
            {
                var ad = ads[step % ads.Count].DeepClone().AsObject();
                foreach (var impression in ad["ad"]["inline"]["impression"].AsArray())
                {
                    impression["value"] = (string)impression["value"] + "&opaqueid=" + Uri.EscapeDataString((string)adParams["opaqueid"] ?? string.Empty) + "&platform=" + (string)adParams["platform"];
                }

                items.Add(ad);
            }

            for (var i = 0; i < Math.Min(pageSize, playlist.Count); i++)
            {
                var trackId = playlist[(int)(((long)step * pageSize + i) % playlist.Count)];
                var track = catalogue.ProductJson(trackId, baseUrl);
                track["standardsource"] = MediaEndpoints.Link(baseUrl, trackId, profile);
                items.Add(track);
            }

            return new JsonObject
            {
                ["id"] = id,
                ["name"] = (string)session["name"],
                ["thumbnails"] = Catalogue.Thumbnails(artists.FirstOrDefault() ?? id, baseUrl),
                ["prerelease"] = context.Query("mode") == "preview",
                ["paramhash"] = Catalogue.ParameterHash(new JsonObject { ["seeds"] = session["seeds"].DeepClone() }),
                ["items"] = items,
            };
        }
    }
}
