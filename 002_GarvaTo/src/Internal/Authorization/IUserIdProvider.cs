using System.Threading.Tasks;

namespace GarvaTo.Internal.Authorization
{
    /// <summary>
    /// Base of IAuthHeaderDataProvider, which adds token operations on top.
    /// </summary>
    public interface IUserIdProvider
    {
        /// <summary>
        /// Returns the current user's id or an empty string if no user is authenticated.
        /// </summary>
        Task<string> GetUserIdAsync();
    }
}
