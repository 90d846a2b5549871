using System;
using System.Collections.Generic;

namespace GarvaTo.Private.Settings
{
    /// <summary>
    /// This will write logs to both client debug output and the servce where the logs can be viewed by the admin
    /// Something like this in a format like should be Component :: message :: Json formatted string
    /// </summary>
    public interface IClientLogger
    {
        /// <summary>
        /// for e.g. 
        /// _clientLogger.WriteLog("TestLibraryService.cs", "TestStartUpAsync", "There was an error trying to access user data");
        /// </summary>
        /// <param name="component"></param>
        /// <param name="message"></param>
        /// <param name="args"></param>
        void WriteLog(string component, string message, params object[] args);

        /// <summary>
        /// for e.g. 
        /// _clientLogger.WriteException(exHttp, 
        ///             new KeyValuePair<string, string>("Method", "_musicService.BadArtistListAsync"), 
        ///             new KeyValuePair<string, string>("User", _musicService.CurrentUser.Id));
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="otherInfoItems"></param>
        void WriteException(Exception ex, params KeyValuePair<string, string>[] otherInfoItems);
    }
}
