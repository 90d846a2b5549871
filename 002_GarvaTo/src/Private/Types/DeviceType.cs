namespace GarvaTo.Private.Types
{
    /// <summary>
    /// Defines the types of client app that are using the service.
    /// This is used to build the endpoint url
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// NotSet is 0, so an unset device type reads as NotSet.
        /// </summary>
        NotSet,
        Wp,
        Web,
        Xbox,
        Tablet
    }
}
