using System.Collections.Generic;
using System.Threading.Tasks;
using GarvaTo.Private.Commands;
using GarvaTo.Private.Types.ClientLogs;
using GarvaTo.Types;

namespace GarvaTo
{
    public partial interface IMusicClient
    {
        /// <summary>
        /// Logs a session of the user on a platform; false when the service asks to wait (429).
        /// </summary>
        Task<Response<bool>> LogUserSessionAsync(Platform platform);

        /// <summary>
        /// Uploads client log items.
        /// </summary>
        Task<Response<string>> UploadClientLogsAsync(IEnumerable<ClientLogItem> clientLogItems);
    }

    public sealed partial class MusicClient
    {
        #region Usage data

        public async Task<Response<bool>> LogUserSessionAsync(Platform platform)
        {
            var command = await this.PrepareAsync(new LogUserSessionCommand { Platform = platform });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<string>> UploadClientLogsAsync(IEnumerable<ClientLogItem> clientLogItems)
        {
            var command = await this.PrepareAsync(new UploadClientLogsCommand { ClientLogItems = clientLogItems });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion
    }
}
