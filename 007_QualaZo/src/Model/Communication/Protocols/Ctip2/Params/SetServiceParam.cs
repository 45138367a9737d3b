using System.Xml.Serialization;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.TermInnerParam;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    /// <summary>
    /// Serialized by XmlSerializer as a Set_REQ element; a property left null is omitted from the
    /// output, so only the settings that were assigned are sent.
    /// </summary>
    [XmlRoot(ElementName = "Set_REQ")]
    public class SetServiceParam : IParam
    {
        /// <summary>
        /// Serialized as a CId element; being a value type it is always written, with zero if it
        /// was never assigned.
        /// </summary>
        public ushort CId { get; set; }

        /// <summary>
        /// Terminal lock setting. This element is optional.
        /// </summary>
        public LockParam Lock { get; set; }

        /// <summary>
        /// Call forwarding activation and deactivation. This element is optional.
        /// </summary>
        public FwdParam Fwd { get; set; }

        /// <summary>
        /// Call acceptance activation and deactivation. This element is optional.
        /// </summary>
        public AccParam Acc { get; set; }

        /// <summary>
        /// Do not disturb activation and deactivation. This element is optional.
        /// </summary>
        public DndParam Dnd { get; set; }

        /// <summary>
        /// Activation or deactivation of call forwarding in the all cases of call
        ///                             forwarding. This element is optional.
        /// </summary>
        public FwdAllParam FwdAll { get; set; }

        /// <summary>
        /// Activation or deactivation of call forwarding when the line is busy.
        ///                             This element is optional.
        /// </summary>
        public FwdOnBusyParam FwdOnBusy { get; set; }

        /// <summary>
        /// Activation or deactivation of call forwarding when the subscriber
        ///                             response time expires. This element is optional.
        /// </summary>
        public FwdNoAnswerParam FwdNoAnswer { get; set; }

        /// <summary>
        /// The element containing values of call forwarding settings. This
        ///                             element is optional.
        /// </summary>
        public HookParam Hook { get; set; }

        /// <summary>
        /// Incoming call notification settings. This element is optional.
        /// </summary>
        public RingParam Ring { get; set; }
    }
}
