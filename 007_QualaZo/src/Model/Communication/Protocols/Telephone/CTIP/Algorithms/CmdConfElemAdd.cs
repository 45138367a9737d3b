/*
 * Adds one number to a conference over CTIP. Set stores the conference id and number list, then
 * DoRun issues CADD with that id and the first number. OK and NA replies become positive or
 * negative results raised through OnResult, which the constructor wires to the handler's
 * DoOnCElAddResult. Set must be called before the command runs.
 */
using System.Diagnostics;
using System.Collections.Generic;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
    class CmdConfElemAdd : CmdGeneral
    {
        private uint ConfId { get; set; }
        private List<string> Numbers { get; set; }

        public CmdConfElemAdd(ICTIProtocol iCTIProtocol, ITelephoneCTIPHandler handler) :
            base( iCTIProtocol, handler)
        {
            OnResult += handler.DoOnCElAddResult;
        }

        public void Set(uint confId, List<string> numbers)
        {
            // Exactly one number is accepted, and a null list throws on Count before the assertion
            // is checked.
            Trace.Assert(numbers.Count == 1);

            ConfId = confId;
            Numbers = numbers;
        }

        protected override void DoRun()
        {
            iCTIP.CADD(ConfId, Numbers[0]);
        }

        protected override void DoOnOK(string[] parameters)
        {
            if (OnResult != null)
            {
                OnResult(this, new DataEventArgs<ICmdResult>(
                                   new CmdPositiveResult()));
            }
        }

        protected override void DoOnNA(int code)
        {
            if (OnResult != null)
            {
                OnResult(this, new DataEventArgs<ICmdResult>(
                                   new CmdNegativeResult(code)));
            }
        }
    }
}
