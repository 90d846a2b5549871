namespace GarvaTo.Private.Types.PrivatePartials
{
    /// <summary>
    /// Byte-backed, one byte per value; Primary (0) is the default when unset.
    /// </summary>
    public enum EventPriority : byte
    {
        /// <summary>
        /// Direct user interactions (e.g. playback, add / remove / follow, etc).
        /// These should be uploaded using MediaServices /uel/stream or
        /// Mixer's microbatch mechanism.
        /// </summary>
        Primary = 0,

        /// <summary>
        /// Client calculated user interactions
        /// These can be uploaded to MediaServices /uel/file
        /// </summary>
        Secondary = 1
    }
}
