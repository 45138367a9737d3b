/*
 * Holds one SMS registration answer: an id, a long-SMS flag that the constructor sets to false,
 * and the external SMS access mode.
 */
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class SMSRegisterInfoAns
    {
        public SMSRegisterInfoAns()
        {
            LongSMS = false;
        }

        public int CId
        {
            get;
            set;
        }

        public bool LongSMS
        {
            get;
            set;
        }

        public EExternalSMSAccess ExternalSMS
        {
            get;
            set;
        }
     }
}
