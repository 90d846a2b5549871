using System.Runtime.Serialization;

namespace GarvaTo.Private.Types.Acquire
{
    /// <summary>
    /// Represents a link to a related resource, most likely to be used for acquisition or pay-as-you-go purchase
    /// </summary>
    [DataContract]
    public sealed class ProductStoreLink
    {
        /// <summary>
        /// The URI to be used for the action associated to the named relation
        /// </summary>
        [DataMember(Name = "href", IsRequired = true)]
        public string Href { get; set; }

        /// <summary>
        /// The relation type - this defines the type of action that should be carried out by the URI
        /// </summary>
        [DataMember(Name = "rel", IsRequired = true)]
        public string Rel { get; set; }
    }
}
