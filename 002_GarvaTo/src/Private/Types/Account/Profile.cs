/*
 * Copies a user profile's fields from a JSON token, mapping the "userid", "email" and "crm" keys
 * to Id, EmailAddress and CrmAllowed.
 */
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;
using System;

namespace GarvaTo.Private.Types.Account
{
    public class Profile
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string EmailAddress { get; set; }
        public Uri Image { get; set; }
        public string Gender { get; set; }
        public string Locale { get; set; }
        public string Provider { get; set; }
        public Boolean? CrmAllowed { get; set; }

        /// <summary>
        /// The token is not null-checked. Missing string keys give null, and CrmAllowed is nullable
        /// so an absent "crm" key stays null instead of false; Image is read through ValueAsUri as
        /// an absolute URI.
        /// </summary>
        internal static Profile FromJToken(JToken token, IMusicClientSettings settings = null)
        {
            return new Profile()
            {
                Id = token.Value<string>("userid"),
                Name = token.Value<string>("name"),
                Image = token.ValueAsUri("image", UriKind.Absolute),
                Locale = token.Value<string>("locale"),
                Gender = token.Value<string>("gender"),
                EmailAddress = token.Value<string>("email"),
                Provider = token.Value<string>("provider"),
                CrmAllowed = token.Value<Boolean?>("crm"),
            };
        }
    }
}
