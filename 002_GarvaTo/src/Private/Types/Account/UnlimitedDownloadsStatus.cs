namespace GarvaTo.Private.Types.Account
{
    // Defines the status of a user or device regarding unlimited downloads.
    public enum UnlimitedDownloadsStatus
    {
        /// <summary>
        /// None is 0, the default; Drm = 1 and DrmFree = 2.
        /// </summary>
        None,
        Drm,
        DrmFree
    }
}
