/*
 * Reads the controller's free cid through a visitor round trip: Execute hands this command to the
 * facade, and the visit stores FreeCid in Cid and sets isDone.
 */
using System;

namespace QualaZo.Controller.Model.CTIControllerCommands
{
    class ShowFreeCidCmd : ICtiCmd
    {
        private Nullable<UInt16> cid;
        private ICTIControllerElement cFacade = null;
        private Boolean isDone = false;
        public ShowFreeCidCmd(ICTIControllerElement cFacade)
        {
            if (cFacade != null)
                this.cFacade = cFacade;
            else
                throw new ArgumentNullException();
        }
        public Nullable<UInt16> Cid
        {
            get { return cid; }
            set { cid = value; }
        }
        #region ICtiController Members

        public void VisitCtiController(ICTIController controler)
        {
            Cid = controler.FreeCid;
            isDone = true;
        }

        #endregion

        #region IAbstractCommand Members

        /// <summary>
        /// Returns true only if ServeCTIController led VisitCtiController to run on this instance;
        /// isDone is never reset, so after one visit later calls also return true.
        /// </summary>
        public bool Execute()
        {
            cFacade.ServeCTIController(this);
            return isDone;
        }

        #endregion
    }
}
