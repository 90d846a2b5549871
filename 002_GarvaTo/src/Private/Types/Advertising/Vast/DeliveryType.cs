using Newtonsoft.Json;

namespace GarvaTo.Private.Types.Advertising.Vast
{
    /// <summary>
    /// Defines the possible delivery types for media files
    /// </summary>
    public enum DeliveryType
    {
        /// <summary>
        /// The media file is streamed to the client
        /// </summary>
        Streaming,
        /// <summary>
        /// The media file is downloaded by the client
        /// </summary>
        Progressive
    }
}
