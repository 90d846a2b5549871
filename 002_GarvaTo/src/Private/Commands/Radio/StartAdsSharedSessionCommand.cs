/*
 * Starts an ad-supported play session from a shared link. The POST body holds a single linkid
 * property set from ShareId, and the URL, query and reply handling come from
 * StartAdsPlaySessionCommandBase.
 */
using GarvaTo.Private.Commands.Radio;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace GarvaTo.Private.Commands.Radio
{
    internal sealed class StartAdsSharedSessionCommand : StartAdsPlaySessionCommandBase
    {
        public string ShareId { get; set; }

        internal override string BuildRequestBody()
        {
            JObject bodyToken = new JObject();
            bodyToken.Add("linkid", ShareId);
            return bodyToken.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
