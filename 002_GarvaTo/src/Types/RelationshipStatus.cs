namespace GarvaTo.Types
{
    /// <summary>
    /// This class defines the user relationship status types on a specific object.
    /// </summary>
    public enum RelationshipStatus
    {
        /// <summary>
        /// Default
        /// </summary>
        Unknown,

        /// <summary>
        /// There is no user relationship on this content.
        /// </summary>
        NoRelationship,

        /// <summary>
        /// There is a user relationship on this content.
        /// </summary>
        UserRelationshipExists,

        /// <summary>
        /// Entity doesn't exist
        /// </summary>
        EntityNotFound
    }
}
