/*
 * Exercises a user's collection through MusicClient. It covers adds and deletes by id with their
 * ETags, reads with and without metadata, and the user-products listing with filters and paging.
 * It also covers the raw upload of songs that have no ids. Every change goes through
 * UpdateUserCollectionAsync and is read back through the get calls, so each assertion checks what
 * the service stored.
 */
using System.Net;
using GarvaTo.Private.Types;
using GarvaTo.Private.Types.Collection;
using GarvaTo.Types;
using Xunit;

namespace GarvaTo.Tests;

/// <summary>The user collection, its raw upload and the user's products through MusicClient against the stand-in service.</summary>
public class CollectionTests : IClassFixture<ServiceFixture>
{
    private readonly ServiceFixture _service;

    public CollectionTests(ServiceFixture service) => _service = service;

    [Fact]
    public async Task CollectionChangesAreReadBackWithAndWithoutMetadataAndAsProducts()
    {
        var (client, _) = await _service.SignedInAsync();

        // One change item may hold several ids. The two adds and the later delete of t5 leave t1,
        // c2 and t7, in the order they were added.
        var added = await client.UpdateUserCollectionAsync(new[] { new CollectionChangeItem(CollectionAction.Add, "t1", "c2", "t5"), new CollectionChangeItem(CollectionAction.Add, "t7") });
        Assert.Equal(HttpStatusCode.NoContent, added.StatusCode);
        var deleted = await client.UpdateUserCollectionAsync(new[] { new CollectionChangeItem(CollectionAction.Delete, "t5") });
        Assert.True(deleted.Succeeded);
        Assert.NotNull(deleted.ETag);
        // Each change answers a new ETag, and a plain read then returns the ETag of the last
        // change.
        Assert.NotEqual(added.ETag, deleted.ETag);

        var ids = await client.GetUserCollectionAsync();
        Assert.Equal(new[] { "t1", "c2", "t7" }, ids.Result.Select(i => i.Id));
        Assert.Equal(deleted.ETag, ids.ETag);
        var items = await client.GetUserCollectionAsync(includeMetadata: true);
        Assert.Equal(new[] { "Lighthouse", "Paper Skies", "Pulse" }, items.Result.Select(i => i.Name));
        // With metadata the ids resolve to full products, so t1 shows its performer, album and
        // genre.
        var lighthouse = Assert.IsType<Product>(items.Result[0]);
        Assert.Equal(("The Lanterns", "Night Lights", "Rock"), (lighthouse.Performers.Single().Name, lighthouse.TakenFrom.Name, lighthouse.Genres.Single().Name));

        var tracks = await client.GetUserProductsAsync(categories: new[] { "track" }, orderBy: "title", sortOrder: "desc");
        // The track filter drops c2, and title descending puts Pulse (t7) before Lighthouse (t1).
        // TotalCount counts only these two.
        Assert.Equal(new[] { "t7", "t1" }, tracks.Result.Select(p => p.InnerProduct.Id));
        Assert.Equal(2, tracks.TotalCount);
        // startIndex 1 with one item per page gives the second of all three items, c2, with
        // TotalCount 3 and Offset 1.
        var page = await client.GetUserProductsAsync(startIndex: 1, itemsPerPage: 1);
        Assert.Equal(("c2", 3, 1), (page.Result.Single().InnerProduct.Id, page.TotalCount, page.Offset));
        var one = await client.GetUserProductAsync("c2");
        Assert.Equal(("Paper Skies", 0), (one.Result.InnerProduct.Name, one.Result.ReDownloads));
        Assert.True(one.Result.DateAdded > DateTime.UtcNow.AddMinutes(-5));
    }

    [Fact]
    public async Task RawUploadAddsTheMatchedSongsOnTheFinalBatch()
    {
        var (client, _) = await _service.SignedInAsync();
        var info = await client.BrowseUserCollectionAsync();
        // The browse reply sets up raw uploads: at most 100 items per batch and a submission delay
        // of 2.
        Assert.Equal(("rawmediadata", 100, 2), (info.Result.Type, info.Result.MaxBatchSize, info.Result.SubmissionDelay));

        var first = await client.UpdateUserCollectionAsync(new[] { Song("Paper Planes", "Mira Vale", "Paper Skies"), Song("Unknown Song", "Mira Vale", "Paper Skies") });
        Assert.Equal(HttpStatusCode.Accepted, first.StatusCode);
        // A batch that is not final is accepted with 202 but adds nothing yet.
        Assert.Empty((await client.GetUserCollectionAsync()).Result);

        var last = await client.UpdateUserCollectionAsync(new[] { Song("low tide", "Blue Harbour Quartet", "Harbour Sessions") }, finalBatch: true);
        Assert.True(last.Succeeded);
        // The final batch adds the matched songs of both batches, t3 and t5, while "Unknown Song"
        // is not added.
        Assert.Equal(new[] { "t3", "t5" }, (await client.GetUserCollectionAsync()).Result.Select(i => i.Id));
    }

    [Fact]
    public async Task EmptyCollectionIsAnEmptyNotFoundAndAKnownEtagIsNotModified()
    {
        var (client, _) = await _service.SignedInAsync();
        var empty = await client.GetUserCollectionAsync();
        Assert.True(empty.Succeeded);
        // An empty collection counts as a success even though its status is 404, and it holds zero
        // items.
        Assert.Equal((HttpStatusCode.NotFound, 0), (empty.StatusCode.Value, empty.Result.Count));

        var added = await client.UpdateUserCollectionAsync(new[] { new CollectionChangeItem(CollectionAction.Add, "c1") });
        var unchanged = await client.GetUserCollectionAsync(etag: added.ETag);
        // Sending the current ETag gives 304, which is not a success. After another add the old
        // ETag no longer matches, and the full list comes back.
        Assert.False(unchanged.Succeeded);
        Assert.Equal(HttpStatusCode.NotModified, unchanged.StatusCode);
        await client.UpdateUserCollectionAsync(new[] { new CollectionChangeItem(CollectionAction.Add, "c2") });
        Assert.Equal(new[] { "c1", "c2" }, (await client.GetUserCollectionAsync(etag: added.ETag)).Result.Select(i => i.Id));
    }

    [Fact]
    public async Task UnknownIdsAndProductsOutsideTheCollectionAreRefused()
    {
        var (client, _) = await _service.SignedInAsync();
        var refused = await client.UpdateUserCollectionAsync(new[] { new CollectionChangeItem(CollectionAction.Add, "t1"), new CollectionChangeItem(CollectionAction.Add, "nope") });
        Assert.False(refused.Succeeded);
        // One unknown id refuses the whole batch with 400, so t1 is not added either and the
        // collection stays empty.
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetUserCollectionAsync()).StatusCode);

        // A catalogue id that is not in the user's collection is 404 here.
        var missing = await client.GetUserProductAsync("t1");
        Assert.False(missing.Succeeded);
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
    }

    /// <summary>
    /// Builds an id-less product for raw upload from a name, one performer and an album title, with
    /// a fixed genre and play count.
    /// </summary>
    private static Product Song(string name, string performer, string album) => new()
    {
        Name = name,
        Performers = new[] { new Artist { Name = performer } },
        TakenFrom = new Product { Name = album },
        Genres = new[] { new Genre { Name = "Pop" } },
        PlayCount = 3,
    };
}
