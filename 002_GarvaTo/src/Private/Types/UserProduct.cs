using System;
using Newtonsoft.Json.Linq;
using GarvaTo.Internal;
using GarvaTo.Types;

namespace GarvaTo.Private.Types
{
    /// <summary>
    /// Represents a download product from a user's download history.
    /// </summary>
    public sealed class UserProduct
    {
        #region Properties
        /// <summary>
        /// Gets the <see cref="Product"/>.
        /// </summary>
        public Product InnerProduct { get; private set; }

        /// <summary>
        /// Gets the number of times the product has been downloaded by the user.
        /// </summary>
        public int ReDownloads { get; private set; }

        /// <summary>
        /// Gets the date on which it was downloaded by the user.
        /// </summary>
        public DateTime DateAdded { get; private set; }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Throws when "usagehistory" is absent, because the loop would enumerate null.
        /// </summary>
        internal static UserProduct FromJToken(JToken json, IMusicClientSettings settings)
        {
            var userProduct = new UserProduct
                {
                    InnerProduct = Product.FromJToken(json, settings)
                };

            ParseUsageHistory(userProduct, json);

            return userProduct;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Parses the usage history to get the date added and redownloads.
        /// </summary>
        /// <param name="userProduct">The object to set.</param>
        /// <param name="json">The list of usages.</param>
        static void ParseUsageHistory(UserProduct userProduct, JToken json)
        {
            // Each entry overwrites the last, so the values come from the final entry. An empty
            // array leaves DateAdded at DateTime.MinValue and ReDownloads at 0.
            foreach (var history in json.Value<JArray>("usagehistory"))
            {
                userProduct.DateAdded = history.Value<DateTime>("dateadded");
                userProduct.ReDownloads = history.Value<int>("redownloads");
            }
        }
        #endregion
    }
}
