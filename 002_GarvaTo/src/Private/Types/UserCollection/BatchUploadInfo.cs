/*
 * Reads a batch-upload description from JSON, copying type, maxbatchsize and submissiondelay into
 * settable properties. FromJToken only forwards to ParseUserCollectionBatchInfo, which rejects a
 * null token with ArgumentException.
 */
namespace GarvaTo.Private.Types.UserCollection
{
    using System;
    using Newtonsoft.Json.Linq;
    using global::GarvaTo.Internal;

    public sealed class BatchUploadInfo
    {
        #region Constructors and Destructors

        internal BatchUploadInfo()
        {
        }
        #endregion

        #region Properties

        public int MaxBatchSize { get; set; }

        public int SubmissionDelay { get; set; }
        public string Type { get; set; }
        #endregion

        #region Internal Methods

        internal static BatchUploadInfo FromJToken(JToken item)
        {
            return ParseUserCollectionBatchInfo(item);
        }
        #endregion
        #region Private Methods
        private static BatchUploadInfo ParseUserCollectionBatchInfo(JToken rootToken)
        {
            if (rootToken == null)
            {
                throw new ArgumentException("Json cannot be null", "rootToken");
            }

            // Value<int> returns 0 for a missing maxbatchsize or submissiondelay, so the caller
            // cannot tell an absent value from a zero one.
            var batchInfo = new BatchUploadInfo
                {
                    Type = rootToken.Value<string>("type"),
                    MaxBatchSize = rootToken.Value<int>("maxbatchsize"),
                    SubmissionDelay = rootToken.Value<int>("submissiondelay")
                };
            return batchInfo;
        }
        #endregion
    }
}
