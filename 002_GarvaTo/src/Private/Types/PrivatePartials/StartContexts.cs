namespace GarvaTo.Private.Types.PrivatePartials
{
    /// <summary>
    /// Describes the context in which the application was started
    /// </summary>
    public enum StartContexts
    {
        /// <summary>
        /// The means by which the application was started is unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The application was launched via a custom deeplink
        /// </summary>
        Deeplink = 1,

        /// <summary>
        /// The application was started from a custom file extension
        /// </summary>
        File = 2,

        /// <summary>
        /// The application was started from its settings or app list
        /// </summary>
        Launch = 3,

        /// <summary>
        /// The application was started from the user's pinned start tile
        /// </summary>
        PinnedTile = 4,

        /// <summary>
        /// The application was started through search.
        /// </summary>
        Search = 5
    }
}
