/*
 * Holds the fields shared by an SMS send answer and an SMS report: an int CId, an SMSId string and
 * a SMSReportStatus, exposed through ISMSSendAnswer and ISMSReport.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// This class has no access modifier, so it is internal. Code outside the assembly sees it only
    /// through the two interfaces.
    /// </summary>
    class SMSReport : ISMSSendAnswer, ISMSReport
    {
        /// <summary>
        /// CId is an int here, not the UInt16 used by the request parameter classes.
        /// </summary>
        private int _CId;

        public int CId
        {
            get { return this._CId; }
            set { this._CId = value; }
        }

        private String _SMSId;

        public String SMSId
        {
            get { return this._SMSId; }
            set { this._SMSId = value; }
        }

        private SMSReportStatus _Status;

        public SMSReportStatus Status
        {
            get { return this._Status; }
            set { this._Status = value; }
        }
    }
}
