/*
 * Configures MusicClient for the tests. TestSettings points both the plain and the secure API base
 * URLs at one address and fixes the client credentials, platform, country and language. MemoryAuth
 * supplies the user id and token that the client reads through IAuthHeaderDataProvider.
 */
using GarvaTo.Internal.Authorization;
using GarvaTo.Private.Settings;

namespace GarvaTo.Tests;

/// <summary>The caller's side of the music client in the tests: its settings and its in-memory sign-in.</summary>
public class TestSettings : FirstPartyClientSettings
{
    public TestSettings(string baseUrl, MemoryAuth auth = null)
    {
        ApiBaseUrl = SecureApiBaseUrl = baseUrl;
        EntApiClientToken = "client-1";
        ConsumerKey = "consumer-1";
        ViewsPlatform = "test";
        // Without a given MemoryAuth, the client gets an empty one of its own and stays anonymous.
        AuthHeaderProvider = auth ?? new MemoryAuth();
    }

    public override string UserAgent => "tests";
    protected override string GetCurrentCountryCode() => "gb";
    protected override string GetCurrentLanguage() => "en";
}

public class MemoryAuth : IAuthHeaderDataProvider
{
    /// <summary>
    /// UserId starts empty, not null; ViewsTests expects an anonymous client to fail with a message
    /// naming UserId.
    /// </summary>
    public string UserId { get; set; } = "";
    public string Token { get; set; }
    public Task<string> GetUserIdAsync() => Task.FromResult(UserId);
    public Task<string> GetUserTokenAsync() => Task.FromResult(Token);
    /// <summary>
    /// The result is just "hash:" plus the length of the input, and null input gives "hash:".
    /// </summary>
    public string HashForTokenAuthentication(string data) => "hash:" + data?.Length;
    /// <summary>
    /// Only the token is cleared; UserId is kept.
    /// </summary>
    public Task InvalidateUserTokenAsync() { Token = null; return Task.CompletedTask; }
}
