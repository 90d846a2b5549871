/*
 * Extracts the code, error and error_description values from a redirect URI's query string.
 * ParseUrl splits the query into one flat array and passes every index to three checkers, each of
 * which sets its property when that element is its key and another element follows.
 */
using System;
using System.Runtime.Serialization;

namespace GarvaTo.Private.Types.Account
{
    [DataContract]
    public sealed class CompleteAuthorisationResponse
    {
        [DataMember(Name = "code", IsRequired = true)]
        public string Code { get; set; }

        [DataMember(Name = "error", IsRequired = false)]
        public string Error { get; set; }

        [DataMember(Name = "error_description", IsRequired = false)]
        public string ErrorDescription { get; set; }

        public static CompleteAuthorisationResponse ParseUrl(Uri responseUri)
        {
            var retVal = new CompleteAuthorisationResponse();

            // A null URI or one without a query returns an instance with all three properties
            // null.
            if (!(responseUri == null || string.IsNullOrEmpty(responseUri.Query)))
            {
                // Remove drops the leading '?'; splitting on both '&' and '=' puts each value
                // right after its key, so "?code=a%20b&error=x" gives code, a%20b, error, x.
                var queryParts = responseUri.Query.Remove(0, 1).Split(new[] { '&', '=' });
                // If a key appears twice, the later value wins.
                for (var i = 0; i < queryParts.Length; ++i)
                {
                    CheckForCodeParam(queryParts, i, retVal);
                    CheckForErrorDescriptionParam(queryParts, i, retVal);
                    CheckForErrorParam(queryParts, i, retVal);
                }
            }
            return retVal;
        }

        private static void CheckForCodeParam(string[] queryParams, int currentIndex, CompleteAuthorisationResponse completeAuthResponse)
        {
            if (queryParams[currentIndex] == "code")
            {
                var codeValueIndex = currentIndex + 1;
                // A trailing key with no value, such as "?code", leaves the property null.
                if (queryParams.Length > codeValueIndex)
                {
                    // Values are percent-decoded, so a%20b becomes "a b".
                    completeAuthResponse.Code = Uri.UnescapeDataString(queryParams[codeValueIndex]);
                }
            }
        }

        private static void CheckForErrorParam(string[] queryParams, int currentIndex, CompleteAuthorisationResponse completeAuthResponse)
        {
            if (queryParams[currentIndex] == "error")
            {
                var errorValueIndex = currentIndex + 1;
                if (queryParams.Length > errorValueIndex)
                {
                    completeAuthResponse.Error = Uri.UnescapeDataString(queryParams[errorValueIndex]);
                }
            }
        }

        private static void CheckForErrorDescriptionParam(string[] queryParams, int currentIndex, CompleteAuthorisationResponse completeAuthResponse)
        {
            if (queryParams[currentIndex] == "error_description")
            {
                var errorDescriptionValueIndex = currentIndex + 1;
                if (queryParams.Length > errorDescriptionValueIndex)
                {
                    completeAuthResponse.ErrorDescription = Uri.UnescapeDataString(queryParams[errorDescriptionValueIndex]);
                }
            }
        }
    }
}
