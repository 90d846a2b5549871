// Part of the stand-in for the music web service: game profiles, badges, leaderboards and favourite users.
// Badges and levels come from Data/gamification.json; progress, points, level and rank are computed from each
// user's state (collection, favourite artists, liked genres, favourite users); the user sets only the profile fields.
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService.Endpoints
{
    public static class GamificationEndpoints
    {
        private static readonly string[] Writable = { "username", "gamertag", "avatar", "blob", "shareuri", "dob", "gender", "participating" };

        /// <summary>The users who have used their achievements endpoints, by id hash, for each running service (by its UserStore).</summary>
        private static readonly ConditionalWeakTable<UserStore, ConcurrentDictionary<string, UserState>> Gamers = new ConditionalWeakTable<UserStore, ConcurrentDictionary<string, UserState>>();

        public static void Map(WebApplication app)
        {
            app.MapGet("/users/{userId}/achievements", (string userId, HttpContext context, UserStore users, Catalogue catalogue) =>
                Do(userId, context, users, (me, gamers) => Reply.Of(new JsonObject { ["items"] = new JsonArray(Badges(me, catalogue, context.BaseUrl()).ToArray()) })));
            app.MapGet("/users/{userId}/achievements/profile", (string userId, HttpContext context, UserStore users, Catalogue catalogue) =>
                Do(userId, context, users, (me, gamers) =>
                {
                    var name = context.Query("q");
                    var found = name == null ? me : gamers.Values.FirstOrDefault(g => Named(g, name));
                    return found == null ? Reply.Error(404, "no profile named " + name) : Reply.Of(ProfileJson(found, me, gamers, catalogue, context.BaseUrl()));
                }));
            app.MapPut("/users/{userId}/achievements/profile", SetProfile);
            app.MapGet("/users/{userId}/achievements/leaderboard", (string userId, HttpContext context, UserStore users, Catalogue catalogue) =>
                Do(userId, context, users, (me, gamers) => Leaderboard(gamers.Values, me, gamers, catalogue, context.BaseUrl(), true)));
            app.MapGet("/users/{userId}/achievements/leaderboard/favourites", (string userId, HttpContext context, UserStore users, Catalogue catalogue) =>
                Do(userId, context, users, (me, gamers) => Leaderboard(Favourites(me, gamers).Prepend(me), me, gamers, catalogue, context.BaseUrl(), false)));
            app.MapGet("/users/{userId}/achievements/favourites", (string userId, HttpContext context, UserStore users, Catalogue catalogue) =>
                Do(userId, context, users, (me, gamers) => FavouritesReply(me, gamers, catalogue, context.BaseUrl())));
            app.MapPut("/users/{userId}/achievements/favourites", AddFavourite);
            app.MapDelete("/users/{userId}/achievements/favourites/{hash}", (string userId, string hash, HttpContext context, UserStore users, Catalogue catalogue) =>
                Do(userId, context, users, (me, gamers) =>
                {
                    lock (me)
                    {
                        if (!me.FavouriteUsers.Remove(hash))
                        {
                            return Reply.Error(404, "not a favourite user");
                        }
                    }

                    return FavouritesReply(me, gamers, catalogue, context.BaseUrl());
                }));
        }

        /// <summary>PUT users/{userId}/achievements/profile: keeps the profile fields sent (the counters are the service's); 200 with the profile.</summary>
        private static async Task<IResult> SetProfile(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var body = await context.ReadJsonAsync();
            return Do(userId, context, users, (me, gamers) =>
            {
                if (body == null)
                {
                    return Reply.Error(400, "a profile object required");
                }

                lock (me)
                {
                    foreach (var key in Writable.Where(body.ContainsKey))
                    {
                        me.GameProfile[key] = body[key]?.DeepClone();
                    }
                }

                return Reply.Of(ProfileJson(me, me, gamers, catalogue, context.BaseUrl()));
            });
        }

        /// <summary>PUT users/{userId}/achievements/favourites {"user-id-hash"}: 200 with the favourite users; 404 for an unknown hash.</summary>
        private static async Task<IResult> AddFavourite(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var hash = (string)(await context.ReadJsonAsync())?["user-id-hash"];
            return Do(userId, context, users, (me, gamers) =>
            {
                if (hash == null || !gamers.ContainsKey(hash))
                {
                    return Reply.Error(404, "no user with that hash");
                }

                lock (me)
                {
                    if (!me.FavouriteUsers.Contains(hash))
                    {
                        me.FavouriteUsers.Add(hash);
                    }
                }

                return FavouritesReply(me, gamers, catalogue, context.BaseUrl());
            });
        }

        /// <summary>Runs a handler for the bearer's own user, who becomes known to the other gamers by id hash.</summary>
        private static IResult Do(string userId, HttpContext context, UserStore users, Func<UserState, ConcurrentDictionary<string, UserState>, IResult> handler)
        {
            var me = users.UserFor(context, userId);

            var gamers = Gamers.GetValue(users, _ => new ConcurrentDictionary<string, UserState>());
            gamers[Hash(me)] = me;
            return handler(me, gamers);
        }

        /// <summary>{"leaderboard":[profiles]} of the users given (participating ones only when asked), the most points first.</summary>
        private static IResult Leaderboard(IEnumerable<UserState> members, UserState me, ConcurrentDictionary<string, UserState> gamers, Catalogue catalogue, string baseUrl, bool participatingOnly)
        {
            var profiles = members.Select(u => ProfileJson(u, me, gamers, catalogue, baseUrl))
                .Where(p => !participatingOnly || (bool)p["participating"])
                .OrderByDescending(p => (int)p["points"]).Select(p => (JsonNode)p);
            return Reply.Of(new JsonObject { ["leaderboard"] = new JsonArray(profiles.ToArray()) });
        }

        private static IResult FavouritesReply(UserState me, ConcurrentDictionary<string, UserState> gamers, Catalogue catalogue, string baseUrl)
        {
            var profiles = Favourites(me, gamers).Select(u => (JsonNode)ProfileJson(u, me, gamers, catalogue, baseUrl));
            return Reply.Of(new JsonObject { ["profiles"] = new JsonArray(profiles.ToArray()) });
        }

        private static List<UserState> Favourites(UserState me, ConcurrentDictionary<string, UserState> gamers)
        {
            lock (me)
            {
                return me.FavouriteUsers.Select(h => gamers.GetValueOrDefault(h)).Where(u => u != null).ToList();
            }
        }

        /// <summary>The user's profile fields, id hash, points and level; with "isme" (and the user id) for the asker, and the rank among participating gamers.</summary>
        private static JsonObject ProfileJson(UserState user, UserState me, ConcurrentDictionary<string, UserState> gamers, Catalogue catalogue, string baseUrl)
        {
            var profile = Stats(user, catalogue, baseUrl);
            profile["isme"] = user == me;
            if (user == me)
            {
                profile["userid"] = user.Id;
            }

            if ((bool)profile["participating"])
            {
                profile["rank"] = 1 + gamers.Values.Where(g => g != user).Select(g => Stats(g, catalogue, baseUrl)).Count(p => (bool)p["participating"] && (int)p["points"] > (int)profile["points"]);
            }

            return profile;
        }

        /// <summary>The profile fields set, the id hash, and the points (of the badges obtained) with the level they reach.</summary>
        private static JsonObject Stats(UserState user, Catalogue catalogue, string baseUrl)
        {
            JsonObject profile;
            lock (user)
            {
                profile = user.GameProfile.DeepClone().AsObject();
            }

            var points = Badges(user, catalogue, baseUrl).Where(b => (bool)b["obtained"]).Sum(b => (int)b["points"]);
            var levels = catalogue.Section("gamificationlevels").Select(l => (int)l).ToList();
            var level = levels.Count(l => l <= points);
            var next = level < levels.Count ? levels[level] : levels[level - 1];
            profile["useridhash"] = Hash(user);
            profile["participating"] = (bool?)profile["participating"] ?? false;
            profile["points"] = points;
            profile["level"] = level;
            profile["levelpoints"] = levels[level - 1];
            profile["nextlevelpoints"] = next;
            profile["pointstonextlevel"] = Math.Max(0, next - points);
            return profile;
        }

        /// <summary>The badges of the data file, with the user's progress towards each (its measure counted in the user's state).</summary>
        private static IEnumerable<JsonObject> Badges(UserState user, Catalogue catalogue, string baseUrl)
        {
            Dictionary<string, int> counts;
            lock (user)
            {
                counts = new Dictionary<string, int>
                {
                    ["collection"] = user.Collection.Count,
                    ["favourites"] = user.Relationships.Keys.Count(k => k.StartsWith("favourite/")),
                    ["genres"] = user.GenreRelationships.Count,
                    ["favouriteusers"] = user.FavouriteUsers.Count,
                };
            }

            return catalogue.Section("badges").Select(b =>
            {
                var badge = b.DeepClone().AsObject();
                var target = (int)badge["target"];
                var count = counts.GetValueOrDefault((string)badge["measure"]);
                badge.Remove("measure");
                badge.Remove("target");
                badge["thumbnail"] = baseUrl + "images/" + (string)badge["id"] + "/100x100.jpg";
                badge["obtained"] = count >= target;
                badge["progress"] = Math.Min(1.0, (double)count / target);
                return badge;
            }).ToList();
        }

        private static bool Named(UserState user, string name)
        {
            lock (user)
            {
                return string.Equals((string)user.GameProfile["username"], name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals((string)user.GameProfile["gamertag"], name, StringComparison.OrdinalIgnoreCase);
            }
        }

        private static string Hash(UserState user)
        {
            return Catalogue.ParameterHash(JsonValue.Create(user.Id));
        }
    }
}
