using System;

using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Payments
{
    /// <summary>
    /// Represents the response after completing the payment process with the payment service
    /// </summary>
    public sealed class CompletePaymentResponse
    {
        /// <summary>
        /// Gets the type of payment that is contained within this response; this signifies which files are checked and what values can returned
        /// </summary>
        /// <remarks>
        /// i.e. Android, iOS, Polling
        /// </remarks>
        public string Type { get; set; }

        /// <summary>
        /// TransactionId and Receipt are read only for the iOS type; any other type gives an object
        /// with all fields null but Type.
        /// </summary>
        internal static CompletePaymentResponse FromDefaultJToken(JToken response, GarvaTo.Internal.IMusicClientSettings settings)
        {
            var result = new CompletePaymentResponse();

            var itemType = response.Value<String>("type");
            result.Type = itemType;
            switch (itemType)
            {
                case "ioscompletepaymentinfo":
                    // For iOS the result should contain the recipept for the IOS payment transaction
                    result.TransactionId = response.Value<String>("transactionid");
                    result.Receipt = response.Value<String>("receipt");
                    break;

                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets the transactionID of the transaction
        /// </summary>
        public string TransactionId { get; set; }

        /// <summary>
        /// Gets the Receipt data that is returned by the payment system for the iOS DCB purchase
        /// </summary>
        /// <remarks>
        /// This does not contain any other details of the transaction
        /// </remarks>
        public string Receipt { get; set; }
    }
}
