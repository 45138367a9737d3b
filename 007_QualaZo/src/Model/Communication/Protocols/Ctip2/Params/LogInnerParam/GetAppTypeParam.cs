/*
 * A request parameter that XmlSerializer maps to a GetAppType_REQ root element holding a single
 * unsigned 16-bit CId value, and it implements IParam.
 */
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.LogInnerParam
{
    [XmlRoot("GetAppType_REQ")]
    public class GetAppTypeParam : IParam
    {
        #region Fields
        private ushort cId;
        #endregion

        #region Properties
        /// <summary>
        /// Because CId is a ushort, it holds only values from 0 to 65535.
        /// </summary>
        public ushort CId
        {
            get { return cId; }
            set { cId = value; }
        }
        #endregion
    }
}
