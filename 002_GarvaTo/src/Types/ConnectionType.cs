namespace GarvaTo.Types
{
    /// <summary>
    /// Defines the types of network connection.
    /// </summary>
    public enum ConnectionType
    {
        /// <summary>
        /// Unknown is 0 and the default; None is a separate value, 1.
        /// </summary>
        Unknown,
        None,
        Cellular,
        WAN
    }
}
