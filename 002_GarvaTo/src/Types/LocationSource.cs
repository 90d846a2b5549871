namespace GarvaTo.Types
{
    /// <summary>
    /// This signifies the source of location data - implies accuracy of location will become the same
    /// </summary>
    public enum LocationSource
    {
        /// <summary>
        /// No Unknown member, so the default value 0 is Cellular.
        /// </summary>
        Cellular,
        Satellite,
        Wifi
    }
}
