using System;
using System.Linq;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Radio
{
    /// <summary>
    /// The options used for a play session
    /// </summary>
    public class PlaySessionOptions
    {
        /// <summary>
        /// The genres to look for while playing
        /// </summary>
        public string[] Genres { get; set; }

        /// <summary>
        /// The discovery mode used for this play session
        /// </summary>
        public PlaySessionDiscoveryMode Mode { get; set; }

        /// <summary>
        /// Absent keys leave Genres null and Mode at its default; a mode string that cannot be
        /// parsed also falls back to Default.
        /// </summary>
        internal static PlaySessionOptions FromJToken(JToken token)
        {
            var options = new PlaySessionOptions();

            var genres = token["genres"];
            if (genres != null) options.Genres = genres.Values<string>().ToArray();

            var mode = token["mode"];
            if (mode != null) options.Mode = ParseHelper.ParseEnumOrDefault<PlaySessionDiscoveryMode>(mode.Value<string>(), PlaySessionDiscoveryMode.Default);

            return options;
        }

        /// <summary>
        /// Always adds an "options" object, even an empty one, so calling this twice on the same
        /// response throws because the key already exists.
        /// </summary>
        internal void WriteTo(JObject response)
        {
            var obj = new JObject();

            // Null or empty genres are left out, which reads back as null Genres.
            if (Genres != null && Genres.Length > 0)
            {
                obj.Add("genres", new JArray(Genres));
            }

            if (Mode != PlaySessionDiscoveryMode.Default)
            {
                // The mode is written in lower case, e.g. Adventurous is sent as "adventurous".
                obj.Add("mode", Mode.ToString().ToLowerInvariant());
            }

            response.Add("options", obj);
        }
    }
}
