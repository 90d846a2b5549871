namespace GarvaTo.Types
{
    /// <summary>
    /// This class defines the order by options used when a list of content is returned.
    /// </summary>
    public enum SortOrder
    {
        /// <summary>
        /// Sort Ascending.
        /// </summary>
        Ascend,

        /// <summary>
        /// Sort Descending.
        /// </summary>
        Descend
    }
}
