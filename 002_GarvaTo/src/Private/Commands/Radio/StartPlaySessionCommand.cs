/*
 * Builds the POST body that starts a mix play session from seeds and options; everything else
 * comes from StartPlaySessionCommandBase.
 */
using GarvaTo.Commands;
using GarvaTo.Private.Types.Radio;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace GarvaTo.Private.Commands.Radio
{
    internal sealed class StartPlaySessionCommand : StartPlaySessionCommandBase
    {
        public SeedCollection Seeds { get; set; }

        internal override string BuildRequestBody()
        {
            JObject bodyToken = new JObject();

            if (Seeds != null)
            {
                Seeds.WriteTo(bodyToken, false);
            }

            // Options set on the command are written only when there are no Seeds or the Seeds
            // carry none. With neither set, the body is an empty JSON object.
            if ((Seeds == null || Seeds.Options == null) && Options != null)
            {
                Options.WriteTo(bodyToken);
            }

            return bodyToken.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
