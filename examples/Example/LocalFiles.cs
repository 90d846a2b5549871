namespace Example
{
    using System.IO;
    using System.Threading.Tasks;
    using GarvaTo.Features.ClientSpecific;
    using GarvaTo.Features.Offline;

    /// <summary>
    /// The app's side of offline playback, on the plain file system: paths are taken under a root
    /// folder (an absolute path stays as it is). This example stores its tracks unencrypted, so
    /// decrypting is a copy.
    /// </summary>
    public sealed class LocalFiles : IOfflinePath, IFileOperations, IOfflineTrackEncryptor
    {
        private readonly string _root;

        public LocalFiles(string root)
        {
            _root = root;
        }

        public string CreateTempTrackPlaybackPath(string name)
        {
            return "TempTrackPlayback/" + name;
        }

        public Task CreateDirectoryIfDoesntExistAsync(string path)
        {
            Directory.CreateDirectory(Path.Combine(_root, path));
            return Task.CompletedTask;
        }

        public Task<Stream> ReadFileStreamAsync(string path)
        {
            return Task.FromResult<Stream>(File.OpenRead(Path.Combine(_root, path)));
        }

        public Task<Stream> CreateFileWriteStreamAsync(string path)
        {
            return Task.FromResult<Stream>(File.Create(Path.Combine(_root, path)));
        }

        public Task DeleteAsync(string path)
        {
            File.Delete(Path.Combine(_root, path));
            return Task.CompletedTask;
        }

        public void PartDecryptStream(Stream input, Stream output)
        {
            input.CopyTo(output);
        }
    }
}
