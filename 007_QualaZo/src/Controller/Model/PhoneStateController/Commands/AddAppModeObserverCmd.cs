/*
 * Attaches caller-supplied handlers to a phone state controller's multi-select and mode-changed
 * events. The caller sets MultiModeHandler and/or ModeHandler, then calls Execute, which hands
 * this command to the facade's ServePhoneStateController. Execute returns isDone, which becomes
 * true once VisitPhoneStateController has attached at least one handler.
 */
using System;
using System.Collections.Generic;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    internal class AddAppModeObserverCmd : IPhoneStateCtrlCmd, IAbstractCommand
    {
        private IPhoneStateControllerElement cFacade = null;
        
        public EventHandler<DataEventMultiArgs<bool, string,
                                  List<IMultiElement>, 
            MultiElementsListHandler>> MultiModeHandler;
        public EventHandler<DataEventArgs<EAppMode>> ModeHandler;

        /// <summary>
        /// Never reset, so after one successful visit every later Execute also returns true.
        /// </summary>
        bool isDone = false;

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="cFacade"></param>
        public AddAppModeObserverCmd(IPhoneStateControllerElement cFacade)
        {
            // A null facade is rejected here, so Execute can call it without a check.
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Handlers are added with +=, so visiting twice subscribes them twice.
        /// </summary>
        public void VisitPhoneStateController(IPhoneStateController controller)
        {
            if (MultiModeHandler != null)
            {
                controller.OnIsInMultiSelectChanged += MultiModeHandler;
                isDone = true;
            }
            if (ModeHandler != null)
            {
                controller.OnModeChanged += ModeHandler;
                isDone = true;
            }

        }
        #region IAbstractCommand Members

        public bool Execute()
        {
            cFacade.ServePhoneStateController(this);
            return isDone;
        }

        #endregion
    }
}
