/*
 * Ring types with explicit numeric values; each XmlEnum name equals its member name, so the XML
 * text matches the code names.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    public enum ERingType
    {
        [XmlEnum("Normal")]
            Normal = 0,
        [XmlEnum("Urgent")]
            Urgent = 1,
        [XmlEnum("Dispatcher")]
            Dispatcher = 2,
        [XmlEnum("Alarm")]
            Alarm = 3,
        [XmlEnum("Listen")]
            Listen = 4,
        [XmlEnum("LoudSpeaking")]
            LoudSpeaking = 5
    }
}
