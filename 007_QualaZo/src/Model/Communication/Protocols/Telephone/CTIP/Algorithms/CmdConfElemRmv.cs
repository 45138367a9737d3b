/*
 * Asks CTIP to remove one element from a conference and reports the reply as a result. Set stores
 * the conference and element ids, and DoRun passes them to iCTIP.CRMV. An OK reply raises OnResult
 * with a CmdPositiveResult, and an NA reply raises it with a CmdNegativeResult holding the code.
 * The constructor points OnResult at the handler's DoOnCElRmvResult.
 */
using System;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
    class CmdConfElemRmv : CmdGeneral
    {
        #region Properyes

        private uint ConfId
        {
            get { return this.m_confId; }
            set { this.m_confId = value; }
        }

        /******************************************************************/

        private uint ElemId
        {
            get { return this.m_elemId; }
            set { this.m_elemId = value; }
        }

        #endregion Properyes

        #region Constructors

        public CmdConfElemRmv(ICTIProtocol iCTIProtocol, ITelephoneCTIPHandler handler)
            : base(iCTIProtocol, handler)
        {
            // Plain assignment replaces whatever delegate OnResult held before, so only the
            // handler's callback remains.
            this.OnResult = new EventHandler<DataEventArgs<ICmdResult>>(handler.DoOnCElRmvResult);
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Both ids must be set before the command runs; otherwise DoRun sends 0 for each.
        /// </summary>
        public void Set(uint confId, uint elemId)
        {
            this.ConfId = confId;
            this.ElemId = elemId;
        }

        #endregion Public methods

        #region Protected methods

        protected override void DoRun()
        {
            this.iCTIP.CRMV(this.ConfId, this.ElemId);
        }

        #endregion Protected methods

        #region Protected event processing

        protected override void DoOnOK(String[] parameters)
        {
            if (this.OnResult != null)
            {
                this.OnResult(this, new DataEventArgs<ICmdResult>(new CmdPositiveResult()));
            }
        }

        /// <summary>
        /// The NA code is kept in the negative result so that the handler can report why the
        /// removal was refused.
        /// </summary>
        protected override void DoOnNA(int code)
        {
            if (this.OnResult != null)
            {
                this.OnResult(this, new DataEventArgs<ICmdResult>(new CmdNegativeResult(code)));
            }
        }

        #endregion Protected event processing

        #region Private fields

        private uint m_confId;
        private uint m_elemId;

        #endregion Private fields
    }
}
