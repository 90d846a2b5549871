/*
 * Plain mutable set of inputs that describe an ad request: what kind of ads and how many, what
 * triggered the request, device and location details, network codes and advertising identifiers.
 * It has no behaviour. Nullable members tell an unset value apart from zero, and reference members
 * default to null.
 */
using GarvaTo.Types;

namespace GarvaTo.Private.Types.Advertising
{
    public class AdRequestParameters
    {
        public string Id { get; set; }
        public AdType AdType { get; set; }
        public AdTriggerType Trigger { get; set; }
        public int? Count { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public int? Width { get; set; }
        public int? Height { get; set; }
        public string MixId { get; set; }
        public int? Mcc { get; set; }
        public int? Mnc { get; set; }
        public string AndroidAId { get; set; }
        public string AndroidId { get; set; }
        public string Idfa { get; set; }
        public string Waid { get; set; }
        public string Wuid { get; set; }
        public AdPlayMode PlayMode { get; set; }
        public string Model { get; set; }
        public string Manufacturer { get; set; }
        public Platform Platform { get; set; }
    }
}
