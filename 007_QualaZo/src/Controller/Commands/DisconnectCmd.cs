using System;
using System.Linq;
using QualaZo.Controller.MainControllerCommands;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Commands
{
    /// <summary>
    /// Handles request sent from view to unregister 
    /// </summary>
    class DisconnectCmd:IMainCtrlCmd
    {
        //Command state, set once command is done
        private bool IsDone = false;
        //Instance of model
        private IContentFacade cFacade = null;
        /// <summary>
        /// Sets instance of cFacade
        /// </summary>
        /// <param name="cFacade"></param>
        public DisconnectCmd(IContentFacade cFacade)
        {
            // A null facade is refused here because Execute uses it without checking.
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }
        #region IMainControllerCmd Members
        /// <summary>
        /// Pass command to model, serves command to model (i.e. visitor pattern)
        /// </summary>
        /// <returns></returns>
        public bool Execute()
        {
            cFacade.ServeMainController(this);
            // IsDone is never reset, so once one run succeeds every later Execute on this instance
            // returns true.
            return IsDone;
        }
        /// <summary>
        /// Implementation of visitor pattern for main controller
        /// </summary>
        /// <param name="controller"></param>
        public void VisitMainController(IMainController controller)
        {       
            // Only a PhoneCTIAppController can disconnect; any other controller leaves IsDone
            // false and Execute reports failure.
            if (controller is PhoneCTIAppController)
            {
                ((controller as PhoneCTIAppController)).Disconnect();
                IsDone = true;
                return;
            }
        }
        #endregion
    }
}
