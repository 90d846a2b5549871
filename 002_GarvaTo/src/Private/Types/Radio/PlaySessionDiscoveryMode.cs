namespace GarvaTo.Private.Types.Radio
{
    /// <summary>
    /// A value indicating the discovery mode for playback.
    /// </summary>
    public enum PlaySessionDiscoveryMode
    {
        /// <summary>
        /// the default discovery mode.
        /// </summary>
        Default,
        /// <summary>
        /// Select tracks from the wider mix catalog which are associated with your musical
        /// neighbors (fellow users with similar taste), with similar profile seeds, or by
        /// Echo Nest recommendation.
        /// </summary>
        Adventurous,
        /// <summary>
        /// Select tracks mostly from your MyMusic catalog.
        /// </summary>
        Familiar,
        /// <summary>
        /// Select tracks from the wider mix catalog which match the parameters associated with the mix seeds.
        /// </summary>
        SeedOnly
    }
}
