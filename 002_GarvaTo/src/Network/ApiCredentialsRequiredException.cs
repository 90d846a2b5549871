using System;

namespace GarvaTo.Network
{
    /// <summary>
    /// Thrown when a request is built without the client id that the service requires
    /// </summary>
    public class ApiCredentialsRequiredException : Exception
    {
        public ApiCredentialsRequiredException()
            : base("A client id is required to call the service.")
        {
        }
    }
}
