using System.Collections.Generic;
using System.Threading.Tasks;

namespace GarvaTo.Internal.Authorization
{
    /// <summary>
    /// Builds the OAuth2 request headers from the caller's auth header data provider.
    /// </summary>
    internal sealed class OAuth2
    {
        private readonly IAuthHeaderDataProvider _provider;

        public OAuth2(IAuthHeaderDataProvider provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// The bearer header of the current user's token; empty when no user is signed in.
        /// </summary>
        public async Task<Dictionary<string, string>> CreateHeadersAsync()
        {
            return this.CreateHeaders(_provider == null ? null : await _provider.GetUserTokenAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// The bearer header of the given token.
        /// </summary>
        public Task<Dictionary<string, string>> CreateHeadersAsync(string token)
        {
            return Task.FromResult(this.CreateHeaders(token));
        }

        public string HashForTokenAuthentication(string data)
        {
            return _provider.HashForTokenAuthentication(data);
        }

        private Dictionary<string, string> CreateHeaders(string token)
        {
            var headers = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(token))
            {
                headers.Add("Authorization", "Bearer " + token);
            }

            return headers;
        }
    }
}
