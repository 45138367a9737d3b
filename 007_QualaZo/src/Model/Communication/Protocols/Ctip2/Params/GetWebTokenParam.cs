/*
 * Parameter object that XmlSerializer writes under the root element GetWebToken_REQ, carrying one
 * ushort CId value.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("GetWebToken_REQ")]
    public class GetWebTokenParam : IParam
    {

        #region Properties

        public ushort CId
        {
            get;
            set;
        }      
        #endregion Properties   
    }
}
