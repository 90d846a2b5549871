namespace GarvaTo.Private.Types.Payments
{
    /// <summary>
    /// Defines the transaction status.
    /// </summary>
    public enum TransactionStatus
    {
        /// <summary>
        /// Defines the status that the purchase completed successfully.
        /// </summary>
        CompletedSuccessfully,

        /// <summary>
        /// Defines the status that the transaction is still in progress.
        /// </summary>
        InProgress,

        /// <summary>
        /// Defines the status that the transaction was not found.
        /// </summary>
        NotFound,

        /// <summary>
        /// Defines the status that the transaction failed.
        /// </summary>
        TransactionFailed,

        /// <summary>
        /// Defines the status that a server error occurred.
        /// </summary>
        ServerError
    }
}
