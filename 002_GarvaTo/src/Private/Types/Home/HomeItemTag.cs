/*
 * Turns a tag token into a tag type and display text. It returns null when the token is null, has
 * no child values, lacks an id, or carries an id the enum does not recognise, and it logs every
 * one of these cases except the null token.
 */
using System;
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Home
{
    /// <summary>
    /// Represents a tag for a homescreen item.
    /// </summary>
    public class HomeItemTag
    {
        /// <summary>
        /// Gets the type of the tag.
        /// </summary>
        public HomeItemTagType Type { get; set; }

        /// <summary>
        /// Gets the display text for the tag.
        /// </summary>
        public string Text { get; set; }

        internal static HomeItemTag FromJToken(JToken token, IMusicClientSettings settings = null)
        {
            if (token == null)
            {
                return null;
            }

            // A bare value or an empty object has no children, so it is rejected before any key
            // lookup.
            if (!token.HasValues)
            {
                DebugLogger.Instance.WriteLog("[HomeItemTag] Could not parse tag: no child nodes present");
                return null;
            }

            var id = token.Value<string>("id");
            if (id == null)
            {
                DebugLogger.Instance.WriteLog("[HomeItemTag] Could not parse tag: no 'id' field present");
                return null;
            }

            HomeItemTagType tagType = HomeItemTagType.None;
            // The match ignores case, and Enum.TryParse also accepts a numeric string even if no
            // member has that value.
            if (!Enum.TryParse(id, true, out tagType))
            {
                DebugLogger.Instance.WriteLog("[HomeItemTag] Could not parse tag: id field value '{0}' not recognised", id);
                return null;
            }

            return new HomeItemTag
            {
                Type = tagType,
                Text = token.Value<string>("name"),
            };
        }
    }
}
