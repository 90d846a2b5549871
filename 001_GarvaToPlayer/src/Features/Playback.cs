namespace GarvaTo.Features.Playback
{
    /// <summary>
    /// Why playback stopped or could not start.
    /// </summary>
    public enum ErrorState
    {
        Unknown,
        CannotStartStreamingPlayback,
        CannotPlayThisTrack,
        InsufficientMemory,
        LostNetworkConnection,
        Ended
    }

    /// <summary>
    /// Starts the media player API.
    /// </summary>
    public interface IMediaPlayerInitialize
    {
        /// <summary>
        /// Initialize the media player API.
        /// </summary>
        /// <returns>True if initialized, otherwise false.</returns>
        bool Initialize();
    }
}
