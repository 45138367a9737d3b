/*
 * Shows an information dialog with an OK button for the command's Message and Link. Execute hands
 * the command to the facade's ServeAppController and returns done, which only VisitAppController
 * sets to true, so success depends on the facade calling back.
 */
using System;
using QualaZo.Controller.ViewController;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.Controller.Model;
using QualaZo.View.ViewApi;


namespace QualaZo.Controller.Commands
{
    internal class InformDialogCmd : MessageCmd
    {
        public InformDialogCmd(IContentFacade fcd, IGUIDialog guiDialog)
            : base(fcd, guiDialog)
        {
        }


        public override bool Execute()
        {       
            facade.ServeAppController(this);
            return done;
        }


        public override void VisitAppController(IGuiController controler)
        {
            IDialogControl dlg = IGUIDialog.GetDialogControl();
            dlg.Icon = DialogIcon.ICON_INFORMATION;
            dlg.Type = DialogType.DIALOG_OK;

            // Modal picks ShowModal over Show; both receive the same message and link.
            if (Modal)
            {
                dlg.ShowModal(Message,Link);
            }
            else
            {
                dlg.Show(Message, Link);
            }
            done = true;
        }
    }
}
