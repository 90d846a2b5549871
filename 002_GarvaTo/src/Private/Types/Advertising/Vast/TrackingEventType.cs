using Newtonsoft.Json;

namespace GarvaTo.Private.Types.Advertising.Vast
{
    /// <summary>
    /// Defines the possible tracking events for the creative
    /// </summary>
    public enum TrackingEventType
    {
        /// <summary>
        /// The user saw the creative either on initial load or after refresh
        /// </summary>
        CreativeView,

        /// <summary>
        /// The creative began to play. 
        /// </summary>
        Start,

        /// <summary>
        /// The creative played to the midpoint as reported by the player duration.
        /// </summary>
        Midpoint,

        /// <summary>
        /// The creative played to first quartile as reported by the player duration.
        /// </summary>
        FirstQuartile,

        /// <summary>
        /// The creative played to third quartile as reported by the player duration.
        /// </summary>
        ThirdQuartile,

        /// <summary>
        /// The creative played to the complete as reported by the player duration.
        /// </summary>
        Complete,

        /// <summary>
        /// The user muted the creative.
        /// </summary>
        Mute,

        /// <summary>
        /// The user unmuted the creative.
        /// </summary>
        Unmute,

        /// <summary>
        /// The user paused the creative.
        /// </summary>
        Pause,

        /// <summary>
        /// The creative was replayed via some mechanism such as a rewind button.
        /// </summary>
        Rewind,

        /// <summary>
        /// The user pressed play after the creative had been paused.
        /// </summary>
        Resume,

        /// <summary>
        /// The creative entered fullscreen mode.
        /// </summary>
        Fullscreen,

        /// <summary>
        /// The user clicked the expand button.
        /// </summary>
        Expand,

        /// <summary>
        /// The user clicked the collapse button.
        /// </summary>
        Collapse,

        /// <summary>
        /// The user accepted an invitation HTML or Iframe creative. How an invitation creative is defined is outside the scope of the VAST specification.
        /// </summary>
        AcceptInvitation,

        /// <summary>
        /// The user clicked a close button (as opposed to a skip button) or other asset on a creative.
        /// </summary>
        Close 
    }
}
