namespace GarvaTo.Private.Types.ClientLogs
{
    /// <summary>
    /// These are various severity types of logs. These severity types are defined to help organize the client logs in service and support storing client logs effieciently.
    /// These are similar to Log4Net
    /// </summary>
    public enum ClientLogSeverity
    {
        /// <summary>
        /// Fatal is 0 and the default; lower numbers are more severe.
        /// </summary>
        Fatal,
        Error,
        Warning
    }
}
