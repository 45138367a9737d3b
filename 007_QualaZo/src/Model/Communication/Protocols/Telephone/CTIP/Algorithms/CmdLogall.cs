/*
 * Sends a LOGA request carrying the string in Set and turns the reply into a result. The result
 * goes through the base DoOnResult, which the constructor's subscription routes to the handler's
 * DoOnLogallResult.
 */
using System;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
    internal class CmdLogall : CmdGeneral
    {
        #region ctor
        public CmdLogall(ICTIProtocol iCTIProtocol, ITelephoneCTIPHandler handler)
            : base(iCTIProtocol, handler)
        {
            OnResult += new EventHandler<DataEventArgs<ICmdResult>>(handler.DoOnLogallResult);
        }
        #endregion

        #region public
        /// <summary>
        /// The setter is public but the getter is protected, so outside code can only supply the
        /// value that DoRun sends.
        /// </summary>
        public string Set
        {
            protected get { return set; }
            set { set = value; }
        }
        #endregion

        #region protected
        protected override void DoRun()
        {
            iCTIP.LOGA(Set);
        }
        
        /// <summary>
        /// The OK reply must carry at least three parameters. The first three fill
        /// CmdLogallPositiveResult in order, and fewer raise an index exception.
        /// </summary>
        protected override void DoOnOK(string[] parameters)
        {
            DoOnResult(this,
                                new DataEventArgs<ICmdResult>(
                                    new CmdLogallPositiveResult(parameters[0], parameters[1], parameters[2])));
        }

        protected override void DoOnNA(int code)
        {
            DoOnResult(this,
                    new DataEventArgs<ICmdResult>(
                        new CmdNegativeResult(code)));
        }
        #endregion

        #region private
        private string set;
        #endregion
    }
}
