/*
 * Extends user id lookup with fetching the user token, hashing data for token authentication, and
 * invalidating the token.
 */
using System.Threading.Tasks;

namespace GarvaTo.Internal.Authorization
{
    public interface IAuthHeaderDataProvider : IUserIdProvider
    {
        Task<string> GetUserTokenAsync();
        string HashForTokenAuthentication(string data);
        Task InvalidateUserTokenAsync();
    }
}
