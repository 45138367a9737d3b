/*
 * Sends one ACC request over the CTI protocol and reports its outcome to the handler. Set stores
 * the on/off flag, number and access key that DoRun passes to iCTIP.ACC, so Set must come first.
 * An OK reply becomes a positive result, and an NA reply becomes a negative result holding its
 * code.
 */
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
    class CmdAcc : CmdGeneral
    {
        private bool bOnOff;
        private string sNumber;
        private string sAccessKey;

        public CmdAcc(ICTIProtocol iCTIProtocol, ITelephoneCTIPHandler handler)
            :base(iCTIProtocol, handler)
        {
            // Results raised through DoOnResult reach the handler's ACC callback.
            OnResult += handler.DoOnAccResult;
        }

        public void Set(bool bOnOff, string sNumber, string sAccessKey)
        {
            this.bOnOff = bOnOff;
            this.sNumber = sNumber;
            this.sAccessKey = sAccessKey;
        }

        // PROTECTED section

        protected override void DoRun()
        {
            iCTIP.ACC(this.bOnOff, this.sNumber, this.sAccessKey);
        }

        protected override void DoOnOK(string[] parameters)
        {
            DoOnResult(this, new DataEventArgs<ICmdResult>(new CmdPositiveResult()));
        }

        protected override void DoOnNA(int code)
        {
            DoOnResult(this, new DataEventArgs<ICmdResult>(new CmdNegativeResult(code)));
        }

    }
}
