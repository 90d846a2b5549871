namespace GarvaTo.Types
{
    /// <summary>
    /// Defines the target of a captured event
    /// </summary>
    public enum UserEventTarget
    {
        /// <summary>
        /// Unknown type of target
        /// </summary>
        Unknown,
        /// <summary>
        /// Values follow declaration order from Unknown = 0 to Activate = 22; inserting mid-list
        /// renumbers every later member.
        /// </summary>
        Track,
        Mix,
        Create,
        PlayMe,
        SharedCreate,
        SharedPlayMe,
        Product,
        App,
        SkipTrackOffline,
        SkipTrackOnline,
        Startup,
        PlaybackMixOffline,
        PlaybackMixOnline,
        Ad,
        AdClose,
        Artist,
        PlaybackTrackOnline,
        PlaybackTrackOffline,
        Request,
        Collection,
        Receive,
        Activate
    }
}
