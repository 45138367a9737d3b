/*
 * CTIP command that begins a conference. Set chooses the number, and DoRun sends CBEG with it. An
 * OK reply becomes a positive result and an NA reply a negative one, both raised through OnResult
 * to the handler's DoOnCBegin.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
    class CmdConfBegin : CmdGeneral
    {
        string Number { get; set; }

        #region Constructors

        public CmdConfBegin(ICTIProtocol iCTIProtocol, ITelephoneCTIPHandler handler)
            : base(iCTIProtocol, handler)
        {
            // Wired in the constructor, so every result this command produces reaches
            // handler.DoOnCBegin.
            this.OnResult += new EventHandler<DataEventArgs<ICmdResult>>(handler.DoOnCBegin);
        }
        #endregion

        public void Set(string number)
        {
            if (number == null)
            {
                // A null number is sent as "_". If Set is never called, Number stays null when
                // DoRun sends it.
                this.Number = "_"; 
            }
            else
            {
                this.Number = number;
            }
        }

        protected override void DoRun()
        {
            iCTIP.CBEG(Number);
        }

        protected override void DoOnOK(string[] parameters)
        {
            DoOnResult(this, new DataEventArgs<ICmdResult>(new CmdPositiveResult()));
        }

        protected override void DoOnNA(int code)
        {
            // The NA code is kept in the negative result, so the handler can tell the failure
            // reasons apart.
            DoOnResult(this, new DataEventArgs<ICmdResult>(new CmdNegativeResult(code)));
        }
    }
}
