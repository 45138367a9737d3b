/*
 * Carries the connection id and login for a GetSalt request. The XmlRoot attribute makes
 * XmlSerializer name the root element GetSalt_REQ.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("GetSalt_REQ")]
    public class GetSaltREQParam : IParam
    {
        private ushort cid;

        private string login;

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

        public string Login
        {
            get
            {
                return login;
            }
            set
            {
                login = value;
            }
        }
    }
}
