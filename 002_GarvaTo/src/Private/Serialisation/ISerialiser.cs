using System.Threading.Tasks;

namespace GarvaTo.Private.Serialisation
{
    /// <summary>
    /// Provides Serialisation to and from disk.
    /// </summary>
    /// <remarks>
    /// To avoid <see cref="System.UnauthorizedAccessException"/> issues that can occur with common Windows device security settings
    /// this class operates on strings rather than Streams. A change of approach may be needed if there are issues with very large files.
    /// Also note that reading from app assets is not supported directly. See remarks in
    /// http://msdn.microsoft.com/en-us/library/windows/apps/dn249076.aspx
    /// </remarks>
    public interface ISerialiser
    {
        /// <summary>
        /// Saves an object to a file on the local metro machine.
        /// </summary>
        /// <param name="fileName">The name of the file to save to. Note that this is a file name only and not a path.</param>
        /// <param name="obj">The object to save.</param>
        Task SaveAsync<T>(string fileName, T obj) where T : class;
        
        /// <summary>
        /// Loads an object from a file on the local metro machine.
        /// </summary>
        /// <param name="fileName">The name of the file to load from. This can be a full file path.</param>
        /// <returns>The loaded object or <c>null</c> if an error occurred.</returns>
        Task<T> LoadAsync<T>(string fileName) where T : class;

        /// <summary>
        /// Deletes a file on the local metro machine.
        /// </summary>
        /// <param name="fileName">The name of the file to delete. Note that this is a file name only and not a path.</param>
        /// <returns>True if the file was deleted; false otherwise.</returns>
        Task<bool> DeleteAsync(string fileName, bool isExternalStorage = false);

        /// <summary>
        /// Determines whether the data file exists.
        /// </summary>
        /// <param name="fileName">The name of the file to check. Note that this is a file name only and not a path.</param>
        /// <returns>True if the file exists; false otherwise.</returns>
        Task<bool> ExistsAsync(string fileName, bool isExternalStorage = false);
    }
}
