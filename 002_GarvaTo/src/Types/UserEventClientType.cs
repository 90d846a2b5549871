namespace GarvaTo.Types
{
    /// <summary>
    /// Defines the types of client app that are using the service 
    /// </summary>
    public enum UserEventClientType
    {
        /// <summary>
        /// Unknown is 0 and the default; Other is last, value 10.
        /// </summary>
        Unknown,
        WindowsPhone8,
        Windows8,
        Windows8Tablet,
        Web,
        NG,
        Android,
        iOS,
        OSX,
        Linux,
        Other
    }
}
