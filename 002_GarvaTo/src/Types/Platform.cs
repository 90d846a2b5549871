namespace GarvaTo.Types
{
    /// <summary>
    /// Defines the types of platform 
    /// </summary>
    public enum Platform
    {
        /// <summary>
        /// Represents the client import utility.
        /// </summary>
        NotSet,

        /// <summary>
        /// Represents WP8, W8, W8.1 and W10 Universal App
        /// </summary>
        Windows,

        /// <summary>
        /// Represents web clients including WebOS.
        /// </summary>
        Web,

        /// <summary>
        /// Various devices that play back mixes and subscriptions.. media player on Xbox and Nokia Care devices for kids?
        /// </summary>
        Xbox,

        /// <summary>
        /// Represents Win32 MP and Desktop clients.
        /// </summary>
        Mp,

        /// <summary> Represents iOS clients. </summary>
        Ios,

        /// <summary> Represents Android clients. </summary>
        Android,

        /// <summary> Represents Nokia X Apps. </summary>
        Nokiax
    }
}
