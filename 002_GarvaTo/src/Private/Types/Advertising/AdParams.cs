/*
 * Carries device, location and advertising-identifier values for an ad request and writes them
 * into a nested adparams JSON object on a response the caller supplies. The identifier, trigger
 * and platform are written unconditionally. Every other member is written only when it has a
 * value, so null properties are left out of the payload rather than sent as nulls. All numeric
 * values are written as JSON strings.
 */
using System.Globalization;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Advertising
{
    public sealed class AdParams
    {
        public string AdvertisingId { get; set; }

        public AdTriggerType Trigger { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public int? Width { get; set; }

        public int? Height { get; set; }

        public int? Mcc { get; set; }

        public int? Mnc { get; set; }

        public string AndroidAId { get; set; }

        public string AndroidId { get; set; }

        public string Idfa { get; set; }

        public string Waid { get; set; }

        public string Wuid { get; set; }

        public string Mode { get; set; }

        public string Model { get; set; }

        public string Manufacturer { get; set; }

        public Platform Platform { get; set; }

        /// <summary>
        /// Adds the payload under the adparams key of response. Json.NET's JObject.Add throws if
        /// that key is already present, so WriteTo can succeed only once per response object.
        /// </summary>
        public void WriteTo(JObject response)
        {
            var payload = new JObject();

            // opaqueid is always present and holds a JSON null when AdvertisingId is null.
            payload.Add("opaqueid", this.AdvertisingId);
            // Enum names are lower-cased with the invariant culture.
            payload.Add("trigger", this.Trigger.ToString().ToLowerInvariant());
            payload.Add("platform", this.Platform.ToString().ToLowerInvariant());

            if (this.Latitude.HasValue)
            {
                // Numbers are written as strings with the invariant culture, so the decimal
                // separator is always a point.
                payload.Add("lat", this.Latitude.Value.ToString(CultureInfo.InvariantCulture));
            }
            if (this.Longitude.HasValue)
            {
                payload.Add("long", this.Longitude.Value.ToString(CultureInfo.InvariantCulture));
            }
            if (this.Width.HasValue)
            {
                // Integers use ToString() with the current culture, unlike the invariant
                // formatting used for the coordinates.
                payload.Add("w", this.Width.Value.ToString());
            }
            if (this.Height.HasValue)
            {
                payload.Add("h", this.Height.Value.ToString());
            }
            if (this.Mcc.HasValue)
            {
                payload.Add("mcc", this.Mcc.Value.ToString());
            }
            if (this.Mnc.HasValue)
            {
                payload.Add("mnc", this.Mnc.Value.ToString());
            }
            // String fields are skipped only when null; an empty string is still written.
            if (this.Manufacturer != null)
            {
                payload.Add("manufacturer", this.Manufacturer);
            }
            if (this.Model != null)
            {
                payload.Add("model", this.Model);
            }
            if (this.Mode != null)
            {
                payload.Add("mode", this.Mode);
            }
            if (this.Idfa != null)
            {
                payload.Add("idfa", this.Idfa);
            }
            if (this.AndroidAId != null)
            {
                payload.Add("androidaid", this.AndroidAId);
            }
            if (this.AndroidId != null)
            {
                payload.Add("androidid", this.AndroidId);
            }
            if (this.Waid != null)
            {
                payload.Add("waid", this.Waid);
            }
            if (this.Wuid != null)
            {
                payload.Add("wuid", this.Wuid);
            }

            response.Add("adparams", payload);
        }
    }
}
