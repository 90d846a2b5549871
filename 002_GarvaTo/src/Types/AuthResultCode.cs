namespace GarvaTo.Types
{
    /// <summary>
    /// This enum describes the result of each login attempt with ADAL
    /// </summary>
    public enum AuthResultCode
    {
        /// <summary>
        /// Exception return for cases where AuthLib doesn't recognise authResult
        /// </summary>
        Unknown,

        /// <summary>
        /// Success case
        /// </summary>
        Success,

        /// <summary>
        /// This enum is returned in the authresult if the user clicks on the cancel button
        /// </summary>
        Cancelled,

        /// <summary>
        /// This enum is returned in the authresult if invalid details are entered
        /// </summary>
        AccessDenied,

        /// <summary>
        /// This enum is returned in the authresult if app is not authorised correctly
        /// </summary>
        UnauthorizedClient,

        /// <summary>
        /// This enum is returned in the authresult if scope specified is invalid
        /// </summary>
        InvalidScope,

        /// <summary>
        /// This enum is returned in the authresult if something goes wrong starting server side - also returned when server is down
        /// </summary>
        ServerError,

        /// <summary>
        /// This enum is returned in the authresult if tokens return null after being refreshed
        /// </summary>
        FailedToRefresh,

        /// <summary>
        /// This enum is returned in the authresult if cached tokens are returned is they exist but have expired
        /// </summary>
        NoCachedToken,

        /// <summary>
        /// This enum is returned in the authresult if a login call is in progress
        /// </summary>
        InProgress
    }
}
