using System;
using System.Net;

namespace GarvaTo.Network
{
    /// <summary>
    /// Tells that the service answered a call with a status or content that the command does not accept
    /// </summary>
    public class ApiCallFailedException : Exception
    {
        public ApiCallFailedException(HttpStatusCode? statusCode)
            : base(string.Format("The service call failed with status {0}.", statusCode.HasValue ? ((int)statusCode.Value).ToString() : "none"))
        {
        }
    }
}
