// Part of the stand-in for the music web service: JSON replies and request helpers shared by the endpoint groups.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService
{
    /// <summary>A reply with an exact status, content type and JSON body (no charset is added).</summary>
    public sealed class Reply : IResult
    {
        public const string Json = "application/json";

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly int status;
        private readonly string contentType;
        private readonly string body;

        private Reply(int status, string contentType, string body)
        {
            this.status = status;
            this.contentType = contentType;
            this.body = body;
        }

        public static IResult Of(JsonNode body, int status = 200, string contentType = Json)
        {
            return new Reply(status, contentType, body?.ToJsonString(Options));
        }

        public static IResult Error(int status, string message, string contentType = Json)
        {
            return new Reply(status, contentType, new JsonObject { ["error"] = message }.ToJsonString(Options));
        }

        /// <summary>A status with no body (e.g. 202, 204).</summary>
        public static IResult Status(int status)
        {
            return new Reply(status, null, null);
        }

        public Task ExecuteAsync(HttpContext context)
        {
            context.Response.StatusCode = this.status;
            if (this.body == null)
            {
                return Task.CompletedTask;
            }

            context.Response.ContentType = this.contentType;
            return context.Response.WriteAsync(this.body);
        }
    }

    /// <summary>Request helpers: base URL, country segment, query values, paging, ETag, JSON body.</summary>
    public static class Api
    {
        /// <summary>"http://host:port/" of the request, for links back to this service.</summary>
        public static string BaseUrl(this HttpContext context)
        {
            return context.Request.Scheme + "://" + context.Request.Host + "/";
        }

        /// <summary>The country segment of the path ("gb"), or null when the path had none.</summary>
        public static string Country(this HttpContext context)
        {
            return context.Items[MusicServiceApp.CountryKey] as string;
        }

        /// <summary>The first non-empty query value among the keys, or null.</summary>
        public static string Query(this HttpContext context, params string[] keys)
        {
            return keys.Select(k => (string)context.Request.Query[k]).FirstOrDefault(v => !string.IsNullOrEmpty(v));
        }

        /// <summary>The first query value among the keys read as an int, or the fallback.</summary>
        public static int QueryInt(this HttpContext context, int fallback, params string[] keys)
        {
            return int.TryParse(context.Query(keys), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : fallback;
        }

        /// <summary>The query value of the key read as a "yyyy-MM-dd" date, or null.</summary>
        public static DateTime? QueryDate(this HttpContext context, string key)
        {
            return DateTime.TryParseExact(context.Query(key), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : null;
        }

        /// <summary>True when the day of the date and time text lies from start to end (each bound only when given).</summary>
        public static bool InDateRange(string dateTime, DateTime? start, DateTime? end)
        {
            return (start == null || DateTime.Parse(dateTime, CultureInfo.InvariantCulture).Date >= start)
                && (end == null || DateTime.Parse(dateTime, CultureInfo.InvariantCulture).Date <= end);
        }

        /// <summary>The "paging" object of a list reply.</summary>
        public static JsonObject Paging(int total, int start)
        {
            return new JsonObject { ["total"] = total, ["startindex"] = start };
        }

        /// <summary>Sets the reply's ETag; true when the request's If-None-Match holds it (answer 304).</summary>
        public static bool Unchanged(this HttpContext context, string etag)
        {
            context.Response.Headers.ETag = etag;
            return ((string)context.Request.Headers.IfNoneMatch ?? string.Empty).Trim('"', ' ') == etag;
        }

        /// <summary>The query keys that a page size may come under (the client's paging names).</summary>
        public static readonly string[] CountKeys = { "itemsperpage", "maxitems", "count" };

        /// <summary>The body parsed as a JSON object, or null when it is empty or not an object.</summary>
        public static async Task<JsonObject> ReadJsonAsync(this HttpContext context)
        {
            using var reader = new StreamReader(context.Request.Body);
            var text = await reader.ReadToEndAsync();
            try
            {
                return JsonNode.Parse(text) as JsonObject;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
