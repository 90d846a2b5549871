namespace GarvaTo.Private.Types
{
    /// <summary>
    /// Defines the types of client app that are using the service.
    /// This is used to build the endpoint url
    /// </summary>
    public enum ClientType
    {
        /// <summary>
        /// NotSet is 0, the default before a client type is chosen.
        /// </summary>
        NotSet,
        MusicScanner,
        WindowsPhone8,
        Windows8,
        Windows8Tablet
    }
}
