// Part of the stand-in for the music web service: media links and the media endpoint they point at,
// which serves a generated placeholder byte stream per track (no real audio) with HTTP ranges.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService.Endpoints
{
    public static class MediaEndpoints
    {
        /// <summary>Length of every generated stream.</summary>
        private const int StreamLength = 256 * 1024;


        private static readonly string[] Profiles = { "low", "mid", "high", "clip" };
        private static readonly ConcurrentDictionary<string, byte[]> Streams = new ConcurrentDictionary<string, byte[]>();

        public static void Map(WebApplication app)
        {
            app.MapPost("/media", Links);
            app.MapGet("/media/{file}", Stream);
        }

        /// <summary>A media link of a track on this service, valid for an hour: {base}media/{id}.mp3?profile=..&amp;expires=unix seconds.</summary>
        internal static string Link(string baseUrl, string trackId, string profile)
        {
            return baseUrl + "media/" + Uri.EscapeDataString(trackId) + ".mp3?profile=" + profile + "&expires=" + DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds();
        }

        /// <summary>The placeholder bytes of a track: deterministic, derived from the id only.</summary>
        private static byte[] StreamBytes(string trackId)
        {
            return Streams.GetOrAdd(trackId, id =>
            {
                uint state = 2166136261;
                foreach (var c in id)
                {
                    state = (state ^ c) * 16777619;
                }

                var bytes = new byte[StreamLength];
                for (var i = 0; i < bytes.Length; i++)
                {
                    state ^= state << 13;
                    state ^= state >> 17;
                    state ^= state << 5;
                    bytes[i] = (byte)state;
                }

                return bytes;
            });
        }

        /// <summary>
        /// POST media {"territory","profiles":[low|mid|high|clip...],"items":[{"id"}]}: 200 {"items":[{"id","links":[{"rel","href"}]}]}
        /// for the known tracks; hrefs are {base}media/{id}.mp3?profile=..&amp;expires=unix seconds.
        /// </summary>
        private static async Task<IResult> Links(HttpContext context, Catalogue catalogue)
        {
            var body = await context.ReadJsonAsync();
            if (body?["items"] is not JsonArray items)
            {
                return Reply.Error(400, "items required");
            }

            var asked = (body["profiles"] as JsonArray ?? new JsonArray()).Select(p => (string)p).ToList();
            var profiles = Profiles.Where(p => asked.Contains(p)).DefaultIfEmpty("low").ToList();
            var found = items.Select(i => (string)i?["id"]).Where(id => id != null && catalogue.Tracks.ContainsKey(id)).Select(id => (JsonNode)new JsonObject
            {
                ["id"] = id,
                ["links"] = new JsonArray(profiles.Select(p => (JsonNode)new JsonObject
                {
                    ["rel"] = "http://links.service.example/rel/media/" + p,
                    ["href"] = Link(context.BaseUrl(), id, p),
                }).ToArray()),
            });
            return Reply.Of(new JsonObject { ["items"] = new JsonArray(found.ToArray()) });
        }

        /// <summary>
        /// GET media/{trackId}.mp3[?expires=unix seconds]: 403 once expired, 404 for an unknown track, 200 with
        /// the whole stream, or 206 + Content-Range for "Range: bytes=a-b" (or a-), 416 when out of range.
        /// </summary>
        private static async Task Stream(string file, HttpContext context, Catalogue catalogue)
        {
            var response = context.Response;
            if (long.TryParse(context.Query("expires"), out var expires) && DateTimeOffset.FromUnixTimeSeconds(expires) < DateTimeOffset.UtcNow)
            {
                response.StatusCode = 403;
                return;
            }

            var trackId = Path.GetFileNameWithoutExtension(file);
            if (!catalogue.Tracks.ContainsKey(trackId))
            {
                response.StatusCode = 404;
                return;
            }

            var bytes = StreamBytes(trackId);
            long from = 0, to = bytes.Length - 1;
            var range = (string)context.Request.Headers.Range;
            response.Headers.AcceptRanges = "bytes";
            if (!string.IsNullOrEmpty(range))
            {
                var spec = range.StartsWith("bytes=", StringComparison.OrdinalIgnoreCase) ? range.Substring(6).Split(',')[0].Trim().Split('-') : null;
                var ok = spec != null && spec.Length == 2
                    && long.TryParse(spec[0], NumberStyles.None, CultureInfo.InvariantCulture, out from)
                    && (spec[1].Length == 0 || long.TryParse(spec[1], NumberStyles.None, CultureInfo.InvariantCulture, out to));
                to = Math.Min(to, bytes.Length - 1);

                if (!ok || from > to)
                {
                    response.StatusCode = 416;
                    response.Headers.ContentRange = "bytes */" + bytes.Length;
                    return;
                }

                response.StatusCode = 206;
                response.Headers.ContentRange = "bytes " + from + "-" + to + "/" + bytes.Length;
            }

            response.ContentType = "audio/mpeg";
            response.ContentLength = to - from + 1;
            await response.Body.WriteAsync(bytes.AsMemory((int)from, (int)(to - from + 1)));
        }
    }
}
