/*
 * Logout command for the CTIP protocol. Running it sends LOGO, and the OK or NA reply becomes a
 * positive or negative result passed to the handler's DoOnLogoutResult.
 */
using System;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.QualaZo_II.Tools;
using log4net;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
    class CmdLogout : CmdGeneral
    {
        public CmdLogout(ICTIProtocol iCTIProtocol, ITelephoneCTIPHandler handler)
            : base(iCTIProtocol, handler)
        {
            // The handler is subscribed here, before the command runs, so results raised through
            // OnResult reach it.
            OnResult += new EventHandler<DataEventArgs<ModelApi.Communication.ICmdResult>>(handler.DoOnLogoutResult);
        }

        protected override void DoRun()
        {
            iCTIP.LOGO();

        }

        /// <summary>
        /// Reply parameters are ignored, because an OK reply only signals success.
        /// </summary>
        protected override void DoOnOK(string[] parameters)
        {
            DoOnResult(this, new DataEventArgs<ModelApi.Communication.ICmdResult>(new CmdPositiveResult()));
        }

        protected override void DoOnNA(int code)
        {
            // The NA code is passed on inside the negative result.
            DoOnResult(this, new DataEventArgs<ModelApi.Communication.ICmdResult>(new CmdNegativeResult(code)));
        }

    }
}
