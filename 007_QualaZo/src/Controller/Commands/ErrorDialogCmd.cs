/*
 * Shows an error dialog as a message command. Execute hands the command to the facade's app
 * controller and returns the done flag. When VisitAppController is invoked, it sets up a dialog
 * control with an error icon and a single OK button, then shows Message and Link modally or not.
 * It sets done after the dialog call returns. Visits from the settings, properties and
 * notifications controllers throw NotImplementedException, so only the app controller path works.
 */
using System;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.View.ViewApi;
using QualaZo.Model;

using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Controller.Model;
using QualaZo.Controller.ViewController;


namespace QualaZo.Controller.Commands
{
    class ErrorDialogCmd : MessageCmd
    {
        public ErrorDialogCmd(IContentFacade fcd, IGUIDialog guiDialog)
            : base(fcd,guiDialog)
        {
            NACode = NACode.NO_ERROR;
        }
        
        public override bool Execute()
        {
            facade.ServeAppController(this);
            // done is true only if VisitAppController ran before ServeAppController returned;
            // otherwise Execute reports false.
            return done;
        }

        public NACode NACode { get; set; }

        public override void VisitAppController(IGuiController controler)
        {
            IDialogControl dialogControl = IGUIDialog.GetDialogControl();
            dialogControl.Icon = DialogIcon.ICON_ERROR;
            dialogControl.Type = DialogType.DIALOG_OK;

            // Modal, Message and Link come from MessageCmd and must be set before Execute.
            if (Modal)
            {
                dialogControl.ShowModal(Message, Link);
            }
            else
            {
                dialogControl.Show(Message, Link);
            }
            // With ShowModal, done is set only after the modal dialog closes; with Show it is set
            // right after the dialog is opened.
            done = true;
        }

        /// <summary>
        /// Only the app controller is supported; a visit from this controller throws.
        /// </summary>
        public override void VisitAppSettingsController(IAppSettingsController controller)
        {
            throw new System.NotImplementedException();
        }

        public override void VisitPropertiesController(IPropertiesController controller)
        {
            throw new NotImplementedException();
        }

        public override void VisitNotificationsController(INotificationsController controller)
        {
            throw new NotImplementedException();
        }
    }
}
