/*
 * Shows a warning message to the user in a dialog with an OK button, either modal or not, by
 * handing itself to the facade so that the app controller can be visited.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.View.ViewApi;
using System;


namespace QualaZo.Controller.Commands
{
    /// <summary>
    /// Command used to show warning message to user.
    /// </summary>
    class WarningDialogCmd : MessageCmd
    {
        public WarningDialogCmd(IContentFacade fcd, IGUIDialog guiDialog)
            : base(fcd, guiDialog)
        { }

        public override bool Execute()
        {
            // The value returned next is done, which VisitAppController sets to true once the
            // dialog has been shown.
            facade.ServeAppController(this);

            return done;
        }

        public override void VisitAppController(ViewController.IGuiController controler)
        {
            IDialogControl control = IGUIDialog.GetDialogControl();
            control.Icon = DialogIcon.ICON_WARNING;
            control.Type = DialogType.DIALOG_OK;

            // Modal chooses ShowModal over Show, and both calls receive the same Message and Link.
            if (Modal)
            {
                control.ShowModal(Message, Link);
            }
            else
            {
                control.Show(Message, Link);
            }
            done = true;
        }
    }
}
