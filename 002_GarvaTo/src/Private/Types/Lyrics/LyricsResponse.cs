using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
namespace GarvaTo.Private.Types.Lyrics
{
    /// <summary>
    /// Lyrics for a track. Any field is null when its property is missing from the response.
    /// </summary>
    public sealed class LyricsResponse
    {
        #region Properties

        public string FullLyrics { get; set; }

        public string Snippet { get; set; }

        /// <summary>
        /// Gets the synced lyrics, or null if none are available.
        /// </summary>
        public IList<LyricLine> SyncedLyrics { get; set; }

        /// <summary>
        /// Gets the name of the lyrics provider.
        /// </summary>
        public string LyricsProvider { get; set; }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Determines whether the current instance represents a default, empty instance
        /// (all properties null).
        /// </summary>
        /// <returns>
        /// True if the current value only contains the default values for its properties.
        ///  False if it contains at least one non-default value.
        /// </returns>
        public bool IsEmpty()
        {
            return FullLyrics == null 
                && Snippet == null
                && SyncedLyrics == null
                && LyricsProvider == null;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Unknown property names are skipped. A repeated name keeps its last value.
        /// </summary>
        internal static LyricsResponse FromJToken(JToken item)
        {
            var response = new LyricsResponse();

            // Each child must be a JProperty, so the item has to be a JSON object or the cast
            // throws.
            foreach (JProperty property in item)
            {
                if (property.Name == "snippet")
                {
                    response.Snippet = property.Value.ToString();
                }
                else if (property.Name == "lyrics")
                {
                    response.FullLyrics = property.Value.ToString();
                }
                else if (property.Name == "lrc")
                {
                    // Lines are sorted by milliseconds, and each gets its index from that sorted
                    // order. For example, times 5000, 1000, 3000 give indexes 0, 1 and 2 for 1000,
                    // 3000 and 5000.
                    var lines =
                        property.Value.Select(
                            lrc =>
                            new
                                {
                                    Line = lrc.Value<string>("line"),
                                    Milliseconds = lrc.Value<long>("milliseconds"),
                                }).OrderBy(l => l.Milliseconds).ToList();

                    // An empty "lrc" array gives an empty list, not null, so IsEmpty returns
                    // false.
                    response.SyncedLyrics = new List<LyricLine>();
                    for (int i = 0; i < lines.Count; i++)
                    {
                        var line = lines[i];
                        response.SyncedLyrics.Add(new LyricLine(line.Line, line.Milliseconds, i));
                    }
                }
                else if (property.Name == "provider")
                {
                    response.LyricsProvider = property.Value.ToString();
                }
            }

            return response;
        }
        #endregion
    }
}
