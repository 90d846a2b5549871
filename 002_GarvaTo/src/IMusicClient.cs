using System.Collections.Generic;
using System.Threading.Tasks;
using GarvaTo.Types;

namespace GarvaTo
{
    /// <summary>
    /// The music client: one method for each request to the service.
    /// </summary>
    public interface IMusicClient
    {
        /// <summary>
        /// Sends a batch of user events to the user's history.
        /// </summary>
        Task<Response> AddUserHistoryAsync(IEnumerable<UserEvent> userEvents);
    }
}
