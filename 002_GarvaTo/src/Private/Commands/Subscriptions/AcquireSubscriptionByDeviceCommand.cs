/*
 * Acquires a subscription tied to a device. It keeps the URL, POST method, API version and reply
 * handling of AcquireSubscriptionCommand, but sends its own device media type and body.
 */
using GarvaTo.Commands;
using GarvaTo.Private.Types.Account;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;
using System;

namespace GarvaTo.Private.Commands.Subscriptions
{
    internal class AcquireSubscriptionByDeviceCommand : AcquireSubscriptionCommand
    {
        public string DeviceId { get; set; }

        internal override string ContentType
        {
            get
            {
                return "application/vnd.nokia.ent.device+json";
            }
        }

        /// <summary>
        /// This replaces the base body entirely, so the base checks on OfferingId and PackageId do
        /// not run here. Only DeviceId is required, and ParamId supplies the name of the property
        /// it is written under.
        /// </summary>
        internal override string BuildRequestBody()
        {
            if (string.IsNullOrEmpty(DeviceId))
            {
                throw new ArgumentException("Device Id must be set");
            }

            JObject request = new JObject(
                new JProperty("type", "device"),
                new JProperty(ParamId, DeviceId));

            return request.ToString();
        }
    }
}
