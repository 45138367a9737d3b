/*
 * Number kinds whose XmlEnum names equal the member names, so XML text reads Internal or National.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    public enum ENumberType
    {
        [XmlEnum("Internal")]
        Internal,
        [XmlEnum("National")]
        National
    }
}
