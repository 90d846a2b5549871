/*
 * Builds the POST body that starts an ad-supported play session from seeds, advertising parameters
 * and options. The URL, query and reply handling come from StartAdsPlaySessionCommandBase.
 */
using GarvaTo.Commands;
using GarvaTo.Private.Commands.Radio;
using GarvaTo.Private.Types.Radio;
using GarvaTo.Types;
using GarvaTo.Private.Types.Advertising;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace GarvaTo.Private.Commands.Radio
{
    internal sealed class StartAdsPlaySessionCommand : StartAdsPlaySessionCommandBase
    {
        public SeedCollection Seeds { get; set; }
        public AdParams AdParams { get; set; }

        internal override string BuildRequestBody()
        {
            JObject bodyToken = new JObject();

            if (Seeds != null)
            {
                Seeds.WriteTo(bodyToken, false);
            }

            if (AdParams != null)
            {
                if (IsPreview)
                {
                    // This sets Mode on the caller's own AdParams object, so the change is still
                    // there after the body is built.
                    AdParams.Mode = "preview";
                }
                AdParams.WriteTo(bodyToken);
            }

            // The command-level Options are only a fallback. They are written when there are no
            // Seeds, or when the Seeds carry no Options of their own.
            if ((Seeds == null || Seeds.Options == null) && Options != null)
            {
                Options.WriteTo(bodyToken);
            }

            // Compact JSON; with nothing set, the body is an empty object.
            return bodyToken.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
