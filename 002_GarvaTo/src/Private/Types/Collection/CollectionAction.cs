namespace GarvaTo.Private.Types.Collection
{
    /// <summary>
    /// This class defines the collection actions
    /// </summary>
    public enum CollectionAction
    {
        /// <summary>
        /// Adds the content to the collection.
        /// </summary>
        Add,
        /// <summary>
        /// Deletes the content from the collection.
        /// Returns either the deleted content id or 0 if not applicable depending on parameter return_deleted_id.
        /// </summary>
        Delete,
    }
}
