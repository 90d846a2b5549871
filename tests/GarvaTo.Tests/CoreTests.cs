/*
 * Checks the requests MusicClient builds and how it reads the replies. It uses Recorder, a
 * loopback HttpListener that keeps every request and answers each one with a settable status,
 * content type and body. The client is built from TestSettings pointing at the recorder's URL,
 * optionally with a MemoryAuth user and token. Each test compares the recorded method, path,
 * query, headers and body with exact strings, then checks the parsed result or the failure.
 */
using System.Globalization;
using System.Net;
using System.Text;
using GarvaTo.Network;
using GarvaTo.Private.Types.Advertising;
using GarvaTo.Private.Types.AnonAccount;
using GarvaTo.Private.Types.ClientLogs;
using GarvaTo.Types;
using Xunit;

namespace GarvaTo.Tests;

/// <summary>The requests the core builds and the replies it parses, against a loopback listener that records each request.</summary>
public class CoreTests
{
    [Fact]
    public async Task RequestCarriesBaseVersionCountryPathTokenEscapedQueryHeadersAndBody()
    {
        using var server = new Recorder(200, "application/json", "{\"items\":[{\"type\":\"musicartist\",\"id\":\"a1\",\"name\":\"One\"},{\"type\":\"musictrack\",\"id\":\"t1\",\"name\":\"Two\"},{\"type\":\"other\"}],\"paging\":{\"total\":7,\"startindex\":2}}");
        var client = new MusicClient(new TestSettings(server.Url, new MemoryAuth { UserId = "u1", Token = "tok" }));

        var items = await client.GetCatalogueItemsAsync(new[] { "a1", "t1" });
        var sent = server.Requests.Single();
        // The path joins version 1.x, country gb and the endpoint. The client id rides in the
        // token query parameter, as in each request checked here.
        Assert.Equal("POST /1.x/gb/items?token=client-1", sent.Method + " " + sent.PathAndQuery);
        Assert.Equal("Bearer tok", sent.Headers["Authorization"]);
        Assert.Equal("application/json", sent.Headers["Content-Type"]);
        Assert.Equal("{\"ids\":[\"a1\",\"t1\"]}", sent.Body);
        Assert.True(items.Succeeded);
        Assert.Equal(new[] { "a1", "t1" }, items.Result.Select(x => x.Id));
        Assert.IsType<Artist>(items.Result[0]);
        // The reply's third item has type "other" and is dropped, so Count is 2. TotalCount 7 and
        // Offset 2 come from paging's total and startindex.
        Assert.Equal((2, 7, 2), (items.Count, items.TotalCount, items.Offset));

        await client.MusicArtistSuggestionsAsync("AC/DC & co", 5);
        // The slash, spaces and ampersand are escaped as %2F, %20 and %26, so the query text
        // cannot split the path or add a parameter.
        Assert.Equal("/1.x/gb/suggestions/musicartist?token=client-1&q=AC%2FDC%20%26%20co&maxitems=5", server.Requests[1].PathAndQuery);
    }

    [Fact]
    public async Task TokenRequestIsAFormPostWithBasicAuthToTheSecureBase()
    {
        using var server = new Recorder(200, "application/json", "{\"access_token\":\"at\",\"refresh_token\":\"rt\",\"expires_in\":60,\"userid\":\"u9\"}");
        var client = new MusicClient(new TestSettings(server.Url));

        var token = await client.GetAnonAccountAsync(new AnonUserRequestParameters { RefreshToken = "old" }, Scope.None);
        var sent = server.Requests.Single();
        Assert.Equal("POST /1.x/token/?token=client-1", sent.Method + " " + sent.PathAndQuery);
        // The refresh grant goes as a form body to the token path, not a country path. It is
        // authorised with Basic credentials from the settings instead of the user's bearer token.
        Assert.Equal("grant_type=refresh_token&refresh_token=old", sent.Body);
        Assert.Equal("application/x-www-form-urlencoded", sent.Headers["Content-Type"]);
        Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("consumer-1:hash:42")), sent.Headers["Authorization"]);
        Assert.Equal(("at", "rt", "u9"), (token.Result.AccessToken, token.Result.RefreshToken, token.Result.UserId));
    }

    [Fact]
    public async Task ErrorRepliesBecomeFailedResponsesAndANotFoundLyricIsAnEmptySuccess()
    {
        using var server = new Recorder(500, "text/plain", "broken");
        var client = new MusicClient(new TestSettings(server.Url));

        var failed = await client.GetMyProfileAsync();
        Assert.False(failed.Succeeded);
        Assert.Equal(HttpStatusCode.InternalServerError, failed.StatusCode);
        // A 500 becomes a failed response that keeps the status, the raw body and an
        // ApiCallFailedException.
        Assert.Equal("broken", failed.ErrorResponseBody);
        Assert.IsType<ApiCallFailedException>(failed.Error);

        server.Reply = (404, "application/json", "{}");
        var lyrics = await client.GetLyricsAsync("Artist", "Title");
        Assert.True(lyrics.Succeeded);
        Assert.Equal(HttpStatusCode.NotFound, lyrics.StatusCode);

        // Nothing answers on loopback port 1 here, so the response has no status and its error is
        // the HttpRequestException itself.
        var unreachable = await new MusicClient(new TestSettings("http://127.0.0.1:1/")).GetMyProfileAsync();
        Assert.False(unreachable.Succeeded);
        Assert.Null(unreachable.StatusCode);
        Assert.IsType<HttpRequestException>(unreachable.Error);
    }

    [Theory]
    [InlineData("th-TH")]
    [InlineData("tr-TR")]
    public async Task DatesNumbersAndNamesGoOutTheSameInAnyCulture(string culture)
    {
        using var server = new Recorder(200, "application/json", "{}");
        var client = new MusicClient(new TestSettings(server.Url, new MemoryAuth { UserId = "u1", Token = "tok" }));
        var day = new DateTime(2026, 3, 2, 10, 5, 0, DateTimeKind.Utc);
        CultureInfo.CurrentCulture = new CultureInfo(culture);

        await client.GetGigsAsync(new Location { Latitude = 51.5, Longitude = -0.12 }, 10, startDate: day);
        await client.GetInboxMessagesAsync(startDate: day);
        await client.UploadClientLogsAsync(new[] { new ClientLogItem { Client = "android", Message = "m", Date = day } });
        await client.StartAdsPlaySessionAsync(new SeedCollection(new Seed { Type = SeedType.ArtistId, Id = "a1" }), new AdParams { Latitude = 51.5, Platform = Platform.Ios });
        Assert.Contains("startdate=2026-03-02", server.Requests[0].PathAndQuery);
        Assert.Contains("startdate=2026-03-02", server.Requests[1].PathAndQuery);
        Assert.Contains("\"2026-03-02T10:05:00+0000\"", server.Requests[2].Body);
        Assert.Contains("\"platform\":\"ios\",\"lat\":\"51.5\"", server.Requests[3].Body);
    }

    [Fact]
    public async Task MissingClientIdOrArgumentsThrowBeforeAnyRequest()
    {
        using var server = new Recorder(200, "application/json", "{}");
        // An empty client token throws ApiCredentialsRequiredException and an empty query throws
        // ArgumentNullException. The empty request list shows that neither reached the listener.
        var settings = new TestSettings(server.Url) { EntApiClientToken = "" };
        await Assert.ThrowsAsync<ApiCredentialsRequiredException>(() => new MusicClient(settings).GetTsAndCsAsync());
        await Assert.ThrowsAsync<ArgumentNullException>(() => new MusicClient(new TestSettings(server.Url)).MusicArtistSuggestionsAsync(""));
        Assert.Empty(server.Requests);
    }
}

/// <summary>A loopback HTTP listener that records each request and answers with the reply set.</summary>
sealed class Recorder : IDisposable
{
    readonly HttpListener _listener = new();
    public record Request(string Method, string PathAndQuery, Dictionary<string, string> Headers, string Body);
    public List<Request> Requests { get; } = new();
    /// <summary>
    /// Read afresh for each request, so a test can change the reply between calls, as the 404 lyric
    /// call does.
    /// </summary>
    public (int Status, string ContentType, string Body) Reply { get; set; }
    public string Url { get; }

    public Recorder(int status, string contentType, string body)
    {
        Reply = (status, contentType, body);
        // Binding port 0 lets the operating system pick a free port. It is released at once so
        // that HttpListener can claim that port for its prefix.
        var port = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        port.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
        port.Stop();
        _listener.Prefixes.Add(Url);
        _listener.Start();
        // The serve loop runs in the background for the recorder's whole life, and the constructor
        // returns as soon as the listener is started.
        _ = Task.Run(Serve);
    }

    async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            // GetContextAsync throws once Dispose closes the listener, and that ends the loop.
            try { context = await _listener.GetContextAsync(); } catch { return; }
            var request = context.Request;
            var body = new StreamReader(request.InputStream).ReadToEnd();
            // Additions are locked because the loop runs on a thread-pool thread, apart from the
            // test.
            lock (Requests) Requests.Add(new Request(request.HttpMethod, request.Url.PathAndQuery,
                request.Headers.AllKeys.ToDictionary(k => k, k => request.Headers[k]), body));
            var (status, contentType, text) = Reply;
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.OutputStream.Write(bytes);
            // Closing the response sends it and ends this exchange before the loop waits for the
            // next request.
            context.Response.Close();
        }
    }

    public void Dispose() => _listener.Close();
}
