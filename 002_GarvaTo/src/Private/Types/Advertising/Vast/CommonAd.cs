/*
 * Holds the creative fields shared by companion and non-linear ads. Subclasses create an instance
 * and call PopulateCommonFieldsFromJToken, passing the key that holds their own click-through URL;
 * the private setters make that the only way these fields get values.
 */
using Newtonsoft.Json.Linq;
using System;

namespace GarvaTo.Private.Types.Advertising.Vast
{
    public abstract class CommonAd
    {
        public string AdParameters { get; private set; }
        public string HTMLResource { get; private set; }
        public Uri IFrameResource { get; private set; }
        public StaticResource StaticResource { get; private set; }
        public Uri ClickThrough { get; private set; }
        public string ApiFramework { get; private set; }
        public int ExpandedHeight { get; private set; }
        public int ExpandedWidth { get; private set; }
        public int Height { get; private set; }
        public int Width { get; private set; }
        public string Id { get; private set; }

        protected static void PopulateCommonFieldsFromJToken(CommonAd ad, JToken advertToken, string clickThroughPropertyName)
        {
            ad.AdParameters = advertToken.Value<string>("adparameters");
            ad.HTMLResource = advertToken.Value<string>("htmlresource");
            // TryCreate leaves the URI null when the text is missing or not an absolute URI, so a
            // bad value does not throw.
            Uri.TryCreate(advertToken.Value<string>("iframeresource"), UriKind.Absolute, out var iframeUri);
            ad.IFrameResource = iframeUri;
            // StaticResource.FromJToken returns null when "staticresource" is absent.
            ad.StaticResource = StaticResource.FromJToken(advertToken.Value<JToken>("staticresource"));
            Uri.TryCreate(advertToken.Value<string>(clickThroughPropertyName), UriKind.Absolute, out var clickThroughUri);
            ad.ClickThrough = clickThroughUri;
            ad.ApiFramework = advertToken.Value<string>("apiframework");
            // Missing size keys read as 0.
            ad.ExpandedHeight = advertToken.Value<int>("expandedheight");
            ad.ExpandedWidth = advertToken.Value<int>("expandedwidth");
            ad.Height = advertToken.Value<int>("height");
            ad.Width = advertToken.Value<int>("width");
            ad.Id = advertToken.Value<string>("id");
        }
    }
}
