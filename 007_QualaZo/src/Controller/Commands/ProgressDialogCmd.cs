using QualaZo.Controller.ViewController;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.View.ViewApi;

namespace QualaZo.Controller.Commands
{
    /// <summary>
    /// Shows Message in the progress dialog.
    /// </summary>
    internal class ProgressDialogCmd : MessageCmd
    {
        public ProgressDialogCmd(IContentFacade fcd, IGUIDialog guiDialog)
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
            IDialogControl dlg = IGUIDialog.GetProgressDialogControl();
            dlg.Icon = DialogIcon.ICON_INFORMATION;
            dlg.Type = DialogType.DIALOG_CANCEL;

            if (Modal)
            {
                dlg.ShowModal(Message, Link);
            }
            else
            {
                dlg.Show(Message, Link);
            }
            done = true;
        }
    }
}
