/*
 * Sends the CTIP RQST command and treats the first STAT notification from the protocol, not the OK
 * or NA reply, as its completion.
 */
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Telephone;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
    class CmdRqst : CmdGeneral
    {
        public CmdRqst(ICTIProtocol iCTIProtocol, ITelephoneCTIPHandler handler)
            : base(iCTIProtocol, handler)
        {
            iCTIProtocol.OnSTAT += new EventHandler<TelephoneServiceStatEventArgs>(DoOnSTAT);
        }

        protected override void DoRun()
        {
            iCTIP.RQST();
        }
        void DoOnSTAT(object sender, TelephoneServiceStatEventArgs e)
        {
            // A new delegate for the same method and instance compares equal, so this removes the
            // constructor's subscription and later STAT events no longer reach this command.
            iCTIP.OnSTAT -= new EventHandler<TelephoneServiceStatEventArgs>(DoOnSTAT);
            DoOnDone();
        }
        /// <summary>
        /// These overrides add nothing, so neither reply triggers DoOnDone here.
        /// </summary>
        protected override void DoOnOK(string[] parameters)
        {
        }

        protected override void DoOnNA(int code)
        {
        }
    }
}
