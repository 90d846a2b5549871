using System.Collections.Generic;
using System.Threading.Tasks;
using GarvaTo.Types;

namespace GarvaTo.Private.Analytics
{
    /// <summary>
    /// Sends analytics to the Web service in batched ways in order to minimise the impact of each change.
    /// </summary>
    public interface IAnalyticsBatcher
    {
        /// <summary>
        /// Gets the limit of the cache before analytics are sent to the Web service.
        /// </summary>
        int CacheLimit { get; }

        /// <summary>
        /// Adds a user event to the batch. The batch may be sent to the Web service when it reaches its threshold.
        /// </summary>
        /// <param name="userEvent">
        /// The user event to add to the cache.
        /// </param>
        /// <returns>
        /// A <see cref="Task"/> that represents the asynchronous save operation.
        /// </returns>
        Task AddAsync(UserEvent userEvent);

        /// <summary>
        /// Adds user events to the batch. The batch may be sent to the Web service when it reaches its threshold.
        /// </summary>
        /// <param name="userEvents">
        /// The user events to add to the cache.
        /// </param>
        /// <returns>
        /// A <see cref="Task"/> that represents the asynchronous save operation.
        /// </returns>
        Task AddAsync(ICollection<UserEvent> userEvents);

        /// <summary>
        /// Flushes the cache, saves the cache to disk and sends the data to the Web service.
        /// </summary>
        /// <returns>
        /// A <see cref="Task"/> that represents the asynchronous save operation.
        /// </returns>
        Task FlushAsync();
    }
}
