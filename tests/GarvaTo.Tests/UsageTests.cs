/*
 * Drives AnalyticsBatcher and MusicClient's usage calls against the in-process service. The tests
 * then read what the service stored for the user through MusicServiceHost.Users, and what the
 * batcher left queued in FileSerialiser's FgAnalyticsCache.dat. The batcher is given the client,
 * the serialiser and a Network whose availability a test can switch, so each test can tell events
 * that were sent from those held in memory or on disk. xUnit builds a new instance for each test,
 * so each test gets a fresh temporary folder, which Dispose deletes.
 */
using System.Net;
using System.Text.Json.Nodes;
using GarvaTo.MusicService;
using GarvaTo.Private.Analytics;
using GarvaTo.Private.Serialisation;
using GarvaTo.Private.Settings;
using GarvaTo.Private.Types.ClientLogs;
using GarvaTo.Private.Types.PrivatePartials;
using GarvaTo.Types;
using Newtonsoft.Json;
using Xunit;

namespace GarvaTo.Tests;

/// <summary>Usage data: user history through AnalyticsBatcher, session log, client logs, against the in-process service.</summary>
public class UsageTests : IClassFixture<ServiceFixture>, IDisposable
{
    private readonly ServiceFixture _service;
    private readonly FileSerialiser _files = new();

    public UsageTests(ServiceFixture service) => _service = service;

    /// <summary>
    /// The delete is recursive, so cache files left in the folder are removed with it.
    /// </summary>
    public void Dispose() => Directory.Delete(_files.Folder, true);

    [Fact]
    public async Task BatcherSendsPrimaryAtOnceHoldsSecondaryUntilCacheLimitAndFlushes_SessionsAndLogsAreKept()
    {
        var (client, auth) = await _service.SignedInAsync();
        // With a limit of 3, secondary events wait in the queue until three are held. s1 is sent
        // along with p1; then s2 and s3 wait, and s4 makes three and sends them all.
        var batcher = new AnalyticsBatcher(client, _files, new Network(), secondaryCacheLimit: 3);

        await batcher.AddAsync(Event("s1"));
        Assert.Empty(History(auth.UserId));
        // A held secondary event is already written to the cache file, not just kept in memory.
        Assert.Equal(new[] { "s1" }, await QueuedAsync());

        await batcher.AddAsync(Event("p1", EventPriority.Primary));
        // A primary event is sent at once, carrying the queued s1 ahead of it.
        Assert.Equal(new[] { "s1", "p1" }, History(auth.UserId));

        await batcher.AddAsync(Event("s2"));
        await batcher.AddAsync(Event("s3"));
        Assert.Equal(2, History(auth.UserId).Length);
        await batcher.AddAsync(Event("s4"));
        Assert.Equal(new[] { "s1", "p1", "s2", "s3", "s4" }, History(auth.UserId));

        await batcher.AddAsync(Event("s5"));
        // Flush sends s5 even though the limit is not reached, and it empties the cache file.
        await batcher.FlushAsync();
        Assert.Equal("s5", History(auth.UserId).Last());
        Assert.Empty(await QueuedAsync());

        Assert.True((await client.LogUserSessionAsync(Platform.Android)).Result);
        var again = await client.LogUserSessionAsync(Platform.Android);
        Assert.Equal(((HttpStatusCode)429, false), (again.StatusCode, again.Result));
        Assert.True((await client.LogUserSessionAsync(Platform.Ios)).Result);

        var logs = await client.UploadClientLogsAsync(new[]
        {
            new ClientLogItem { Client = "android", Version = "1.2", Severity = ClientLogSeverity.Warning, Message = "slow start", Date = DateTime.UtcNow, Context = new() { ["screen"] = "home" } },
            new ClientLogItem { Client = "android", Version = "1.2", Severity = ClientLogSeverity.Error, Message = "no stream", Date = DateTime.UtcNow, StackTrace = "at Player" },
        });
        Assert.Equal(HttpStatusCode.Created, logs.StatusCode);
        // The service stores severity as a lower-case string.
        var kept = MusicServiceHost.Users(_service.Url).ClientLogs.Select(l => ((string)l["message"], (string)l["severity"])).ToList();
        Assert.Contains(("slow start", "warning"), kept);
        Assert.Contains(("no stream", "error"), kept);
    }

    [Fact]
    public async Task QueueSurvivesANewBatcherThroughTheSerialiserWhileOffline()
    {
        var (client, auth) = await _service.SignedInAsync();
        var network = new Network { IsNetworkAvailable = false };
        // Offline, nothing is sent, and with a limit of 2 the queue only grows.
        var offline = new AnalyticsBatcher(client, _files, network, secondaryCacheLimit: 2);

        await offline.AddAsync(Event("s1"));
        await offline.AddAsync(new[] { Event("p1", EventPriority.Primary), Event("s2") });
        Assert.Empty(History(auth.UserId));
        // The primary p1 is queued ahead of the earlier secondary s1.
        Assert.Equal(new[] { "p1", "s1", "s2" }, await QueuedAsync());

        network.IsNetworkAvailable = true;
        // A new batcher loads the queue left on disk and adds the background events after it, so
        // b1 is sent last.
        await new AnalyticsBatcher(client, _files, network, new Background(Event("b1"))).FlushAsync();
        Assert.Equal(new[] { "p1", "s1", "s2", "b1" }, History(auth.UserId));
        Assert.Empty(await QueuedAsync());
    }

    [Fact]
    public async Task AFailedBatchIsRequeuedAndARejectedBatchIsDropped()
    {
        var (client, auth) = await _service.SignedInAsync();
        var batcher = new AnalyticsBatcher(client, _files, new Network());
        var token = auth.Token;

        auth.Token = "expired";
        await batcher.AddAsync(Event("p1", EventPriority.Primary));
        // The send fails with the bad token, and p1 goes back into the queue.
        Assert.Equal(new[] { "p1" }, await QueuedAsync());

        auth.Token = token;
        var unknownProduct = Event("p2", EventPriority.Primary);
        unknownProduct.Product = new Product { Id = "nope" };
        await batcher.AddAsync(unknownProduct);
        Assert.Empty(History(auth.UserId));
        // The requeued p1 travels with p2, and the whole batch is rejected for the unknown product
        // and dropped, so it is neither stored nor kept in the queue.
        Assert.Empty(await QueuedAsync());

        await batcher.AddAsync(Event("p3", EventPriority.Primary));
        // Only p3 arrives, which shows that p1 was not held back for another try.
        Assert.Equal(new[] { "p3" }, History(auth.UserId));
    }

    [Fact]
    public void AnEventReadsBackFromItsJson()
    {
        var sent = new UserEvent { Action = UserEventAction.AppStart, AppStoreName = "play", IsPreload = true, Timezone = "+01:00", SnapshotValues = new() { ["buffer"] = "3" }, Entity = new UserEventEntity { Id = "e1" } };

        // The event survives a round trip through its JSON, and a property never set,
        // FromSuggestion, reads back as null.
        var read = UserEvent.FromJTokenPrivate(sent.ToJToken());
        Assert.Equal(("play", true, "+01:00", "3", "e1"), (read.AppStoreName, read.IsPreload, read.Timezone, read.SnapshotValues["buffer"], read.Entity.Id));
        Assert.Null(read.FromSuggestion);
    }

    /// <summary>
    /// Events are secondary unless a priority is given.
    /// </summary>
    private static UserEvent Event(string id, EventPriority priority = EventPriority.Secondary) =>
        new() { TargetId = id, DeviceId = "device-1", Action = UserEventAction.Play, DateTime = DateTime.UtcNow, Priority = priority, SessionId = "session-1" };

    private string[] History(string userId)
    {
        var user = MusicServiceHost.Users(_service.Url).Find(userId);
        // The copy is taken while holding the user object's lock; each id is the stored event's
        // targetid field.
        lock (user)
        {
            return user.HistoryEvents.Select(e => (string)e["targetid"]).ToArray();
        }
    }

    /// <summary>
    /// A missing cache file reads as an empty queue rather than null.
    /// </summary>
    private async Task<string[]> QueuedAsync() => (await _files.LoadAsync<UserEvent[]>("FgAnalyticsCache.dat") ?? Array.Empty<UserEvent>()).Select(e => e.TargetId).ToArray();

    /// <summary>The caller's network status.</summary>
    private sealed class Network : INetworkStatus
    {
        /// <summary>
        /// The network is available by default, so only tests that switch it off work offline.
        /// </summary>
        public bool IsNetworkAvailable { get; set; } = true;
    }

    /// <summary>The caller's events batched while it ran in the background.</summary>
    private sealed class Background(params UserEvent[] events) : IBackgroundEventsBatcher
    {
        public Task<List<UserEvent>> GetEventsAsync() => Task.FromResult(events.ToList());
    }

    /// <summary>The caller's serialiser: JSON files in a folder of its own.</summary>
    private sealed class FileSerialiser : ISerialiser
    {
        /// <summary>
        /// The folder is created with the "usage" prefix when the serialiser is built.
        /// </summary>
        public string Folder { get; } = Directory.CreateTempSubdirectory("usage").FullName;

        public Task SaveAsync<T>(string fileName, T obj) where T : class => File.WriteAllTextAsync(Path.Combine(Folder, fileName), JsonConvert.SerializeObject(obj));

        public async Task<T> LoadAsync<T>(string fileName) where T : class =>
            File.Exists(Path.Combine(Folder, fileName)) ? JsonConvert.DeserializeObject<T>(await File.ReadAllTextAsync(Path.Combine(Folder, fileName))) : null;

        /// <summary>
        /// The result is whether the file existed before the delete. File.Delete does not throw for
        /// a missing file, and isExternalStorage is ignored.
        /// </summary>
        public Task<bool> DeleteAsync(string fileName, bool isExternalStorage = false)
        {
            var exists = File.Exists(Path.Combine(Folder, fileName));
            File.Delete(Path.Combine(Folder, fileName));
            return Task.FromResult(exists);
        }

        public Task<bool> ExistsAsync(string fileName, bool isExternalStorage = false) => Task.FromResult(File.Exists(Path.Combine(Folder, fileName)));
    }
}
