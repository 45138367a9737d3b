/*
 * Builds a CDIAL request for a conference. Set stores the conference id and at most one element
 * id, DoRun sends them through the protocol, and OK or NA replies become positive or negative
 * results. These are raised on OnResult, which the constructor wires to the handler's DoOnCDial.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
    internal class CmdConfElemDial : CmdGeneral
    {
        #region private
        private uint ConfId { get; set; }
        private List<uint> Ids { get; set; }
        #endregion

        #region ctor
        public CmdConfElemDial(ICTIProtocol iCTIProtocol, ITelephoneCTIPHandler handler)
            : base(iCTIProtocol, handler)
        {
            OnResult += new EventHandler<QualaZo_II.Tools.DataEventArgs<ModelApi.Communication.ICmdResult>>(handler.DoOnCDial);
        }
        #endregion

        #region public
        /// <summary>
        /// Call this before running, because DoRun reads Ids and fails if it is null. The assertion
        /// limits the list to zero or one id.
        /// </summary>
        public void Set(uint confId, List<uint> elemIds)
        {
            System.Diagnostics.Trace.Assert(elemIds != null && elemIds.Count <= 1);
            ConfId = confId;
            Ids = elemIds;
        }
        #endregion

        #region protected
        protected override void DoRun()
        {
            // An empty list dials element 0; otherwise the single id is used. For example, Set(7,
            // [3]) sends CDIAL(7, 3) and Set(7, []) sends CDIAL(7, 0).
            if (Ids.Count == 0)
                iCTIP.CDIAL(ConfId, 0);
            else
                iCTIP.CDIAL(ConfId, Ids[0]);
        }

        /// <summary>
        /// Reply parameters are not used; any OK maps to a plain positive result.
        /// </summary>
        protected override void DoOnOK(string[] parameters)
        {
            if (OnResult!=null)
                OnResult(this,
                    new QualaZo_II.Tools.DataEventArgs<ModelApi.Communication.ICmdResult>(
                        new CmdPositiveResult()
                        ));
        }

        protected override void DoOnNA(int code)
        {
            if (OnResult != null)
                OnResult(this,
                    new QualaZo_II.Tools.DataEventArgs<ModelApi.Communication.ICmdResult>(
                        new CmdNegativeResult(code)));
        }
        #endregion
    }
}
