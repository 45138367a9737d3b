/*
 * Extends SetInerParam with a Pass string; serialized on its own, it is written under a Lock root
 * element.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams
{
    [XmlRoot("Lock")]
    public class LockParam : SetInerParam
    {
        private string _Pass;

        public string Pass
        {
            get { return this._Pass; }
            set { this._Pass = value; }
        }

        public LockParam()
        {
        }
    }
}
