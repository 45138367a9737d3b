/*
 * Handles forward configuration in the PhoneCTI view by opening the application settings dialog on
 * its forwarding page, instead of a dedicated view. Forward-controller commands reach it through
 * ServeFwdConfigController, which visits each command with this controller. Both constructor
 * arguments are required. The settings control is kept only so it can be offered as the linkable
 * user control.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.FwdControllerCommands;
using log4net;
using SeldaRix.Data;
using System;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    class PhoneCTIFwdConfigController : WpfGuiController, IFwdConfigController, IBaseConfigController, IFwdConfigControllerElement
    {
        #region VARS

        private View.ViewApi.IAppSettings control = null;
        private CommandFactory cFactory = null;

        #endregion

        #region CTORS

        public PhoneCTIFwdConfigController(View.ViewApi.IAppSettings control, CommandFactory cFactory)
        {
            if(control != null && cFactory != null)
            {
                this.cFactory = cFactory;
                this.control = control;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        #endregion

        #region IMPLEMENTED METHODS

        public void ServeFwdConfigController(IFwdCtrlCmd command)
        {
            command.VisitFwdController(this);
        }

        #endregion

        #region IMPLEMENTED METHODS
        /// <summary>
        /// DialogMode and SettingsType must both be set on the new show-settings command before
        /// Execute. Its nullable result is returned unchanged.
        /// </summary>
        public bool? Configure(Contact _contact)
        {
            ShowSettingsCmd showSettingsCmd = cFactory.AppCommandFactory.GetShowSettings();
            showSettingsCmd.DialogMode = true;
            showSettingsCmd.SettingsType = SettingsType.FwdConfiguration;
            return showSettingsCmd.Execute();
        }
        #endregion

        /// <summary>
        /// The settings window is not a control to link: null unless it is one.
        /// </summary>
        internal override View.ViewApi.IWPFControl GetUserControl()
        {
            return control as View.ViewApi.IWPFControl;
        }
    }
}
