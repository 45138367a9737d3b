/*
 * Issues the CTIP PICK command and maps the reply: OK becomes a positive result, NA a negative
 * result keeping the reply code, each passed to DoOnResult.
 */
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
    class CmdPick : CmdGeneral
    {
        public CmdPick(ICTIProtocol iCTIProtocol, ITelephoneCTIPHandler handler)
            : base(iCTIProtocol, handler)
        {
            // Hooks the handler's pick callback to OnResult at construction, so it is attached
            // before DoRun can send anything.
            OnResult += new EventHandler<DataEventArgs<ICmdResult>>(handler.DoOnPickResult);
        }

        protected override void DoRun()
        {
            iCTIP.PICK();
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
