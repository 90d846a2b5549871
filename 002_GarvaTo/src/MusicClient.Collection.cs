using System.Collections.Generic;
using System.Threading.Tasks;
using GarvaTo.Private.Commands;
using GarvaTo.Private.Commands.Collection;
using GarvaTo.Private.Commands.UserCollections;
using GarvaTo.Private.Types;
using GarvaTo.Private.Types.Collection;
using GarvaTo.Private.Types.UserCollection;
using GarvaTo.Types;

namespace GarvaTo
{
    public partial interface IMusicClient
    {
        /// <summary>
        /// Gets the ids (or, with metadata, the items) of the user's collection; with an ETag, a 304 when nothing changed.
        /// </summary>
        Task<ListResponse<MusicItem>> GetUserCollectionAsync(bool includeMetadata = false, string etag = null);

        /// <summary>
        /// Adds items to and deletes items from the user's collection; the response carries the new ETag.
        /// </summary>
        Task<Response> UpdateUserCollectionAsync(CollectionChangeItem[] changes);

        /// <summary>
        /// Gets the batch upload settings of the user's collection.
        /// </summary>
        Task<Response<BatchUploadInfo>> BrowseUserCollectionAsync();

        /// <summary>
        /// Uploads a batch of the user's own songs; the final batch is matched to the catalogue and added to the collection.
        /// </summary>
        Task<Response> UpdateUserCollectionAsync(IEnumerable<Product> songs, bool finalBatch = false, ClientType clientType = ClientType.NotSet);

        /// <summary>
        /// Gets a page of the user's products, filtered and ordered as given.
        /// </summary>
        Task<ListResponse<UserProduct>> GetUserProductsAsync(string[] categories = null, string orderBy = null, string sortOrder = null, string usageType = null, int startIndex = 0, int itemsPerPage = 10);

        /// <summary>
        /// Gets one of the user's products.
        /// </summary>
        Task<Response<UserProduct>> GetUserProductAsync(string id);
    }

    public sealed partial class MusicClient
    {
        #region User collection and products

        public async Task<ListResponse<MusicItem>> GetUserCollectionAsync(bool includeMetadata = false, string etag = null)
        {
            var command = await this.PrepareAsync(new GetUserCollectionCommand { IncludeMetadata = includeMetadata, Etag = etag });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response> UpdateUserCollectionAsync(CollectionChangeItem[] changes)
        {
            var command = await this.PrepareAsync(new Private.Commands.Collection.UpdateUserCollectionCommand { Changes = changes });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<BatchUploadInfo>> BrowseUserCollectionAsync()
        {
            var command = await this.PrepareAsync(new BrowseUserCollectionCommand());
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response> UpdateUserCollectionAsync(IEnumerable<Product> songs, bool finalBatch = false, ClientType clientType = ClientType.NotSet)
        {
            var command = await this.PrepareAsync(new Private.Commands.UserCollections.UpdateUserCollectionCommand { Songs = songs, FinalBatch = finalBatch, ClientType = clientType });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<ListResponse<UserProduct>> GetUserProductsAsync(string[] categories = null, string orderBy = null, string sortOrder = null, string usageType = null, int startIndex = 0, int itemsPerPage = 10)
        {
            var command = await this.PrepareAsync(new GetUserProductsCommand
            {
                Categories = categories,
                OrderBy = orderBy,
                SortOrder = sortOrder,
                UsageType = usageType,
                StartIndex = startIndex,
                ItemsPerPage = itemsPerPage
            });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<UserProduct>> GetUserProductAsync(string id)
        {
            var command = await this.PrepareAsync(new GetUserProductCommand { Id = id });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion
    }
}
