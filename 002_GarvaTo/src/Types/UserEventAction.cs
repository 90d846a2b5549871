namespace GarvaTo.Types
{
    /// <summary>
    /// Defines the primary action of a captured event. Unknown = 0 counts as unset.
    /// </summary>
    public enum UserEventAction
    {
        /// <summary>
        /// No action set
        /// </summary>
        Unknown = 0,
        AppStart,
        Like,
        Play
    }
}
