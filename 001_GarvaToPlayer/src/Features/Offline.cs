namespace GarvaTo.Features.Offline
{
    using System.IO;

    /// <summary>
    /// Names the app's paths for offline tracks.
    /// </summary>
    public interface IOfflinePath
    {
        /// <summary>
        /// Gets the path of a temporary file that a stored track is decrypted into for playback.
        /// </summary>
        /// <param name="name">File name.</param>
        /// <returns>The path, as IFileOperations takes it.</returns>
        string CreateTempTrackPlaybackPath(string name);
    }

    /// <summary>
    /// Encrypts and decrypts stored tracks.
    /// </summary>
    public interface IOfflineTrackEncryptor
    {
        /// <summary>
        /// Decrypts a stored track into another stream.
        /// </summary>
        /// <param name="input">The encrypted track.</param>
        /// <param name="output">Receives the decrypted track.</param>
        void PartDecryptStream(Stream input, Stream output);
    }
}
