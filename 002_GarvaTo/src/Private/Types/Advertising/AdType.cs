namespace GarvaTo.Private.Types.Advertising
{
    /// <summary>
    /// This class defines the types of mix oriented ads.
    /// </summary>
    public enum AdType
    {
        /// <summary>
        /// No specified target. The client defaults to none behaviour.
        /// </summary>
        None,
        /// <summary>
        /// The target ad area is not specified. The client will select a layout for the ad.
        /// </summary>
        Unspecified,
        /// <summary>
        /// Target area uses the full screen available.
        /// </summary>
        Overlay,
        /// <summary>
        /// Target ad area is small space below the track metadata.
        /// </summary>
        Banner,
        /// <summary>
        /// Target ad contains audio only.
        /// </summary>
        Audio,
        /// <summary>
        /// Target ad contains video only.
        /// </summary>
        Video,
    }
}
