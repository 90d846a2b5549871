using System;
using Newtonsoft.Json.Linq;
using GarvaTo.Internal;

namespace GarvaTo.Private.Types.Gigs
{
    /// <summary>
    /// Ticket provider for a gig. The Uri properties build a new object on every read.
    /// </summary>
    public class Provider
    {
        #region Properties
        public string Name { get; set; }
        public string Type { get; set; }
        public bool IsPrimary { get; set; }
        public string Phone { get; set; }

        /// <summary>
        /// Raw link kept as a string. BuyLink throws if this is null or not absolute.
        /// </summary>
        public string BuyLinkString { get; set; }

        public bool IsBuyLinkMobileEnabled { get; set; }

        public String ImageUriString { get; set; }

        public Uri BuyLink
        {
            get
            {
                return new Uri(BuyLinkString, UriKind.Absolute);
            }
        }

        /// <summary>
        /// Throws on a null or relative ImageUriString.
        /// </summary>
        public Uri ImageUri
        {
            get
            {
                return new Uri(ImageUriString, UriKind.Absolute);
            }
        }
        
        /// <summary>
        /// Gets or sets whether the event is sold out.
        /// </summary>
        public bool IsSoldOut { get; set; }

        /// <summary>
        /// Gets or sets the price range of tickets for the event, or null if the venue provider does not specify an event price range.
        /// </summary>
        /// <example>"$35.50 - $125.50 USD"</example>
        public string PriceRange { get; set; }
        #endregion
        #region Methods

        /// <summary>
        /// Missing boolean fields read as false. The settings argument is there only to fit the
        /// converter delegate.
        /// </summary>
        internal static Provider FromJToken(JToken item, IMusicClientSettings settings = null)
        {
            return new Provider
            {
                Name = item.Value<string>("name"),
                Phone = item.Value<string>("phone"),
                Type = item.Value<string>("type"),
                IsPrimary = item.Value<bool>("primary"),
                BuyLinkString = item.Value<string>("buylink"),
                IsBuyLinkMobileEnabled = item.Value<bool>("buylinkmobileenabled"),
                ImageUriString = item.Value<string>("imageuri"),
                PriceRange = item.Value<string>("pricerange"),
                IsSoldOut = item.Value<bool>("soldout"),
            };
        }
        #endregion
    }
}
