/*
 * Converts media file tokens into MediaFile objects, one per array element.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace GarvaTo.Private.Types.Advertising.Vast
{
    public class MediaFile
    {
        public int Bitrate { get; private set; }
        public DeliveryType DeliveryType { get; private set; }
        public string Height { get; private set; }
        public string Width { get; private set; }
        public string Id { get; private set; }
        public bool MaintainAspectRatio { get; private set; }
        public bool Scalable { get; private set; }
        public string MimeType { get; private set; }
        public Uri Value { get; private set; }

        public static MediaFile[] FromJArray(JArray mediaFiles)
        {
            if (mediaFiles != null)
            {
                return mediaFiles.Select(FromJToken).ToArray();
            }

            return new MediaFile[0];
        }

        public static MediaFile FromJToken(JToken mediaFile)
        {
            // A null token gives null, so FromJArray keeps a null entry at that position.
            if (mediaFile != null)
            {
                // DeliveryType is Streaming only for the exact text "streaming"; any other value,
                // different casing or a missing key gives Progressive. Height and Width stay
                // strings, missing numbers and flags read as 0 and false, and a present "value"
                // must be an absolute URI or the Uri constructor throws UriFormatException.
                return new MediaFile
                {
                    Bitrate = mediaFile.Value<int>("bitrate"),
                    DeliveryType = mediaFile.Value<string>("delivery") == "streaming" ? DeliveryType.Streaming : DeliveryType.Progressive,
                    Height = mediaFile.Value<string>("height"),
                    Width = mediaFile.Value<string>("width"),
                    Id = mediaFile.Value<string>("id"),
                    MaintainAspectRatio = mediaFile.Value<bool>("maintainaspectratio"),
                    Scalable = mediaFile.Value<bool>("scalable"),
                    MimeType = mediaFile.Value<string>("type"),
                    Value = mediaFile.Value<string>("value") == null ? null : new Uri(mediaFile.Value<string>("value"), UriKind.Absolute)
                };
            }

            return null;
        }
    }
}
