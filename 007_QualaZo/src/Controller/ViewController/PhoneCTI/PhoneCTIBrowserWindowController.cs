/*
 * Drives a browser view control for the phone CTI UI. The constructor requires both a control and
 * a command factory. ShowURL and RestoreState delegate straight to the control.
 * ServeBrowserController lets browser commands reach this controller by double dispatch.
 */
using System;
using QualaZo.View.ViewApi;
using QualaZo.Controller.ViewController.Commands.BrowserControllerCommands;
using QualaZo.Controller.Commands;


namespace QualaZo.Controller.ViewController.PhoneCTI
{
    internal class PhoneCTIBrowserWindowController : IBrowserWindowController, IBrowserWindowControllerElement, IUIController
    {

        #region fields

        /// <summary>
        /// Controller's view sub window object.
        /// </summary>
        private IBrowserControl ctrl = null;
        /// <summary>
        /// Command factory object.
        /// </summary>
        private CommandFactory cFactory = null;
        #endregion

        #region constructors
        public PhoneCTIBrowserWindowController(
            IBrowserControl ctrl,
            CommandFactory fctr)
        {
            // If either argument is null, ArgumentNullException is thrown with no parameter name,
            // and no field is assigned.
            if (ctrl != null && fctr != null)
            {
                cFactory = fctr;

                this.ctrl = ctrl;

                InitEvents();

            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        #endregion
        #region methods

        private void InitEvents()
        {
        }

        #endregion

        #region IBrowserWindowController members

        /// <summary>
        /// Passes the title, size and url to the control unchanged. No check is made here on the
        /// url or the dimensions.
        /// </summary>
        public void ShowURL(string title, int width, int height, string url)
        {
            ctrl.ShowURL(title, width, height, url);
        }
        #endregion

        #region commands visits

        /// <summary>
        /// The command calls back into its own VisitBrowserController with this controller. The
        /// work done depends on the command type, and this method stays the same for every command.
        /// </summary>
        public void ServeBrowserController(IBrowserWindowCtrlCmd cmd)
        {
            cmd.VisitBrowserController(this);
        }

        #endregion
        #region IUIController members
        /// <summary>
        /// Delegates fully to the view control. This controller keeps no state of its own to
        /// restore.
        /// </summary>
        public void RestoreState()
        {
            this.ctrl.RestoreState();
        }
        #endregion
    }
}
