/*
 * Builds a device record from a JSON token, marking it registered only when "registeredfor" equals
 * "unlimitedmusic", ignoring case; a missing value gives false and a null token gives null.
 */
using Newtonsoft.Json.Linq;
using System;

namespace GarvaTo.Private.Types.Account
{
    public class Device
    {
        public string Id { get; set; }
        public bool IsDeviceRegistered { get; set; }

        internal static Device FromJToken(JToken token)
        {
            if (token == null)
            {
                return null;
            }

            var registeredFor = token.Value<string>("registeredfor");
            return new Device
            {
                Id = token.Value<string>("id"),
                IsDeviceRegistered = registeredFor != null ? registeredFor.Equals("unlimitedmusic", StringComparison.OrdinalIgnoreCase) : false
            };
        }
    }
}
