using System.Xml.Serialization;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.CallInnerParams;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    /// <summary>
    /// The root element name differs from the class name; keep this string when renaming the class.
    /// </summary>
    [XmlRoot("Redirect_REQ")]
    public class RingFwdParam : IParam
    {
        /// <summary>
        /// A ushort is always serialized, so every request carries CId, as 0 when it was never set.
        /// </summary>
        private ushort _cId;

        ///<summary>
        ///Ctip2 Command ID. Used in CTI Client internally. Should not be used by CTIServer
        ///</summary>
        public ushort CId
        {
            get { return _cId; }
            set { _cId = value; }
        }

        private string _id;

        /// <summary>
        /// Endpoint number
        /// </summary>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _cr;

        /// <summary>
        /// Call Reference
        /// </summary>
        public string CR
        {
            get { return _cr; }
            set { _cr = value; }
        }

        private string _number;

        /// <summary>
        /// Number to where the call should be redirected
        /// </summary>
        public string Number
        {
            get { return _number; }
            set { _number = value; }
        }

        /// <summary>
        /// XmlSerializer leaves out the Line element when this is null, as it does for null
        /// strings.
        /// </summary>
        private LineParam _line;
        /// <summary>
        /// Ctip2 LineParams containing Language, LenNr and LineID if present
        /// </summary>
        public LineParam Line
        {
            get { return _line; }
            set { _line = value; }
        }
    }
}
