/*
 * Sends a mute or unmute request for one element of a conference over CTIP and turns the reply
 * into a command result. The caller stores the conference id, element id and flag through Set, and
 * DoRun passes them to iCTIP.CMUT. An OK reply produces a CmdPositiveResult and an NA reply a
 * CmdNegativeResult carrying its code. Both go to OnResult, which the constructor connects to the
 * handler's DoOnCElemMuteResult.
 */
using System;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
    class CmdConfElemMute : CmdGeneral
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

        /******************************************************************/

        private Boolean Muted
        {
            get { return this.m_muted; }
            set { this.m_muted = value; }
        }

        #endregion Properyes

        #region Constructors

        public CmdConfElemMute(ICTIProtocol iCTIProtocol, ITelephoneCTIPHandler handler)
            : base(iCTIProtocol, handler)
        {
            // += keeps any delegate already attached to OnResult and adds the handler's callback.
            this.OnResult += new EventHandler<DataEventArgs<ICmdResult>>(handler.DoOnCElemMuteResult);
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Call this before the command runs; otherwise DoRun sends the defaults, which are 0, 0
        /// and false.
        /// </summary>
        public void Set(uint confId, uint elemId, Boolean muted)
        {
            this.ConfId = confId;
            this.ElemId = elemId;
            this.Muted = muted;
        }

        #endregion Public methods

        #region Protected methods

        protected override void DoRun()
        {
            this.iCTIP.CMUT(this.ConfId, this.ElemId, this.Muted);
        }

        #endregion Protected methods

        #region Protected event processing

        /// <summary>
        /// The reply parameters are not read; success alone is reported.
        /// </summary>
        protected override void DoOnOK(String[] parameters)
        {
            if (this.OnResult != null)
            {
                this.OnResult(this, new DataEventArgs<ICmdResult>(new CmdPositiveResult()));
            }
        }

        /// <summary>
        /// The refusal code travels inside the negative result so that the handler can tell failure
        /// reasons apart.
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
        private Boolean m_muted;

        #endregion Private fields
    }
}
