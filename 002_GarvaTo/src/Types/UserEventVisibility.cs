namespace GarvaTo.Types
{
    /// <summary>
    /// Defines the types of event visibility
    /// </summary>
    public enum UserEventVisibility
    {
        /// <summary>
        /// Private is 0, so an unset visibility defaults to Private.
        /// </summary>
        Private,
        Public
    }
}
