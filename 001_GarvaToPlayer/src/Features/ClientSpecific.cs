/*
 * Declares asynchronous file operations, each taking a path: creating a directory, opening a
 * stream to read or write a file, and deleting.
 */
namespace GarvaTo.Features.ClientSpecific
{
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// The app's file system access.
    /// </summary>
    public interface IFileOperations
    {
        Task CreateDirectoryIfDoesntExistAsync(string path);

        Task<Stream> ReadFileStreamAsync(string path);

        Task<Stream> CreateFileWriteStreamAsync(string path);

        Task DeleteAsync(string path);
    }
}
