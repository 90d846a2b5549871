using System.Collections.Generic;
using System.Threading.Tasks;
using GarvaTo.Types;

namespace GarvaTo.Private.Analytics
{
    /// <summary>
    /// Handles requests from the background task to insert events on the upload batcher.
    /// </summary>
    public interface IBackgroundEventsBatcher
    {
        /// <summary>
        /// Gets all the events from the background stack.
        /// </summary>
        /// <returns>
        /// A <see cref="Task"/> that represents the asynchronous save operation.
        /// The <see cref="Task.Result"/> parameter contains the events.
        /// </returns>
        Task<List<UserEvent>> GetEventsAsync();
    }
}
