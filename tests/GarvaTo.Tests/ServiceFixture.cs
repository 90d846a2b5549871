using GarvaTo.MusicService;
using GarvaTo.Private.Types.AnonAccount;
using GarvaTo.Types;
using Xunit;

namespace GarvaTo.Tests;

/// <summary>The stand-in music service, started in-process on a free loopback port for a test class.</summary>
public sealed class ServiceFixture : IAsyncLifetime
{
    public string Url { get; private set; }

    public async Task InitializeAsync() => Url = await MusicServiceHost.StartAsync();

    public Task DisposeAsync() => MusicServiceHost.StopAsync(Url);

    /// <summary>A client with no user signed in.</summary>
    public MusicClient Anonymous(MemoryAuth auth = null) => new(new TestSettings(Url, auth));

    /// <summary>A client of a new anonymous user, signed in through the service's token endpoint.</summary>
    public async Task<(MusicClient Client, MemoryAuth Auth)> SignedInAsync()
    {
        var auth = new MemoryAuth();
        var client = Anonymous(auth);
        var token = (await client.GetAnonAccountAsync(new AnonUserRequestParameters { DeviceId = "device-1" }, Scope.AnonAll)).Result;
        (auth.UserId, auth.Token) = (token.UserId, token.AccessToken);
        return (client, auth);
    }
}
