/*
 * CTIP command that sends LOCK with the on/off flag and access key stored by Set. It turns an OK
 * reply into a positive result and an NA reply into a negative result carrying the code.
 */
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
    class CmdLock : CmdGeneral
    {

        #region Constructor

        public CmdLock(ICTIProtocol iCTIProtocol, ITelephoneCTIPHandler handler)
            : base(iCTIProtocol, handler) {

                // The base constructor has already thrown for a null handler, so this subscription
                // always has a handler.
                this.OnResult += handler.DoOnLockResult;
        }

        #endregion

        #region protected methods

        protected override void DoRun() {
            iCTIP.LOCK(bOnOff, sAccessKey);
        }

        protected override void DoOnOK(string[] parameters) {
            DoOnResult(this, new DataEventArgs<ICmdResult>(new CmdPositiveResult()));
        }

        protected override void DoOnNA(int code) {
            DoOnResult(this, new DataEventArgs<ICmdResult>(new CmdNegativeResult(code)));
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Call before Run, because DoRun reads these fields, which otherwise stay false and null.
        /// </summary>
        public void Set(bool bOnOff, string sAccessKey) {
            this.bOnOff = bOnOff;
            this.sAccessKey = sAccessKey;
        }
        #endregion

        #region Properties

        private bool bOnOff;

        private string sAccessKey;


        #endregion
    }
}
