/*
 * XML parameter classes for call-forwarding settings, each a SetInerParam whose root element name
 * comes from its XmlRoot attribute. The same Number member is written under Fwd, FwdAll, FwdOnBusy
 * or FwdNoAnswer.
 */
using System.Xml.Serialization;
using QualaZo.Model.Communication.Protocols.Ctip2.Services;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams
{
    [XmlRoot("Fwd")]
    public class FwdParam : SetInerParam
    {
        /// <summary>
        /// This is nullable, like the other value-type members here, so a Fwd parameter can leave
        /// any of them unset.
        /// </summary>
        public ushort? RingCount { get; set; }
        public string Number { get; set; }
        public EFwdType? FwdType { get; set; }
        public EFwdStatus? FwdStatus { get; set; }
    }

    [XmlRoot("FwdAll")]
    public class FwdAllParam : SetInerParam
    {
        public string Number { get; set; }
    }

    [XmlRoot("FwdOnBusy")]
    public class FwdOnBusyParam : SetInerParam
    {
        public string Number { get; set; }
    }

    [XmlRoot("FwdNoAnswer")]
    public class FwdNoAnswerParam : SetInerParam
    {
        public string Number { get; set; }

        /// <summary>
        /// This is nullable, so a no-answer rule can be built with or without a ring time.
        /// </summary>
        public ushort? RingTime { get; set; }
    }

}
