/*
 * These are two request parameter classes for XmlSerializer, with root elements GetLineList_REQ
 * and ChangeLang_REQ. Each one carries a 16-bit CId, and ChangeLang_REQ also carries a Language
 * code.
 */
using System.Xml.Serialization;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("GetLineList_REQ")]
    public class GetLineListReqParam : IParam
    {
        /*
         <CId>59180</CId> 
         */

        /// <summary>
        /// CId gears to call
        /// </summary>
        private ushort carrierId;
        public ushort CId
        {
            get { return carrierId; }
            set { carrierId = (ushort)value; }
        }

    }
    [XmlRoot("ChangeLang_REQ")]
    public class ChangeLangParam : IParam
    {
        /*

                 
        <ChangeLang_REQ> 
                    <CId>70010</CId> 
                    <Language>SPA</Language> 
        </ChangeLang_REQ>

         */
        private ushort carrierId;
        private string language;

        public ushort CId
        {
            get { return carrierId; }
            set { carrierId = (ushort)value; }
        }

        /// <summary>
        /// This is the language code sent in the request, such as SPA in the sample above.
        /// </summary>
        public string Language
        {
            get { return language; }
            set { language = value; }
        }
    }
}
