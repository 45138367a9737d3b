/*
 * Adds or removes Handler on the controller's OnLogVoIPConf event. The caller sets Handler and
 * AddHandle, then calls Execute. Execute clears isDone and asks cFacade to serve the controller.
 * VisitCtip2Controller then does the += or -= and marks the command done. Execute therefore
 * returns true only when the visit ran with a non-null Handler.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Log
{
    class ManageVoIPConfObserverCmd : ICtip2Cmd
    {
        #region Private fields

        /// <summary>
        /// When this is null, the visit changes nothing and Execute returns false.
        /// </summary>
        public EventHandler<DataEventArgs<IResVoIPConf>> Handler;

        private ICtip2ControllerElement cFacade = null;
        private bool isDone = false;
        private bool m_AddHandle;
        #endregion Private fields

        #region Constructors

        public ManageVoIPConfObserverCmd(ICtip2ControllerElement cFacade)
        {
            // New commands unsubscribe unless AddHandle is set to true.
            this.AddHandle = false;

            // A null facade is rejected here so that Execute can call it without a check.
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        #endregion Constructors

        #region Public properties

        public bool AddHandle
        {
            get { return this.m_AddHandle; }
            set { this.m_AddHandle = value; }
        }

        #endregion Public properties

        #region SpecifiCtip2Cmd methods

        public void VisitCtip2Controller(ICtip2Controller controler)
        {
            if (this.Handler != null)
            {
                if (this.AddHandle)
                {
                    controler.OnLogVoIPConf += this.Handler;
                }
                else
                {
                    controler.OnLogVoIPConf -= this.Handler;
                }

                this.isDone = true;
            }
        }
        #endregion SpecifiCtip2Cmd methods

        #region Specific IAbstractCommand methods

        public bool Execute()
        {
            // Reset first so that a true left over from an earlier run is not reported again.
            this.isDone = false;

            this.cFacade.ServeCtip2Controller(this);

            return this.isDone;
        }

        #endregion Specific IAbstractCommand methods
    }
}
