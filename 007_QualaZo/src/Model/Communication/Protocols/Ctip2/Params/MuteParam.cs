/*
 * Holds the connection id, target id and on/off switch for a Mute command. XmlSerializer writes it
 * under a root element named Mute.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("Mute")]
    public class MuteParam : IParam
    {
        private ushort cid;

        private string id;

        /// <summary>
        /// Uses the EOnOff enum nested in SetInerParams. If it is never set, it keeps that enum's
        /// zero value.
        /// </summary>
        private SetInerParams.EOnOff onOff;

        public ushort CId
        {
            get
            {
                return cid;
            }
            set
            {
                cid = value;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public SetInerParams.EOnOff OnOff
        {
            get
            {
                return onOff;
            }
            set
            {
                onOff = value;
            }
        }
    }
}
