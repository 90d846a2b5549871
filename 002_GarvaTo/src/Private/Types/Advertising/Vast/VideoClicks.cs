/*
 * Groups a video's click-through link with its click-tracking and custom click lists, each parsed
 * by VideoClick.
 */
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Advertising.Vast
{
    public class VideoClicks
    {
        private VideoClicks() { }

        public VideoClick ClickThrough { get; private set; }
        public VideoClick[] ClickTracking { get; private set; }
        public VideoClick[] CustomClicks { get; private set; }

        public static VideoClicks FromJToken(JToken videoClicks)
        {
            if (videoClicks == null)
            {
                return null;
            }

            // ClickThrough is null when "clickthrough" is absent; the two lists become empty
            // arrays when missing, and the custom list is read from the singular "customclick"
            // key.
            return new VideoClicks
            {
                ClickThrough = VideoClick.FromJToken(videoClicks.Value<JToken>("clickthrough")),
                ClickTracking = VideoClick.FromJArray(videoClicks.Value<JArray>("clicktracking")),
                CustomClicks = VideoClick.FromJArray(videoClicks.Value<JArray>("customclick"))
            };
        }
    }
}
