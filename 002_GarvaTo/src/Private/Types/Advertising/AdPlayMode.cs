namespace GarvaTo.Private.Types.Advertising
{
    /// <summary>
    /// This class defines the types of ad play modes.
    /// </summary>
    public enum AdPlayMode
    {
        /// <summary>
        /// Online.
        /// </summary>
        Online,
        /// <summary>
        /// Offline.
        /// </summary>
        Offline,
    }
}
