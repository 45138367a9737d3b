/*
 * Shows a yes/no information dialog through the GUI controller. It either waits for the answer or
 * raises QueryResult later. Execute hands this command to the facade's app-controller path and
 * returns done, which VisitAppController sets.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.View.ViewApi;
using QualaZo.Controller.ViewController;

namespace QualaZo.Controller.Commands
{
    class QueryDialogCmd : MessageCmd
    {
        public event EventHandler<DataEventArgs<bool>> QueryResult;

        public QueryDialogCmd(IContentFacade fcd, IGUIDialog guiDialog)
            : base(fcd, guiDialog)
        {
        }

        public override void VisitAppController(IGuiController controler)
        {
            IDialogControl control = IGUIDialog.GetDialogControl();
            control.Icon = DialogIcon.ICON_INFORMATION;
            control.Type = DialogType.DIALOG_YESNO;
            if (Modal)
            {
                // In modal mode, done holds the answer from ShowModal, so Execute returns that
                // answer directly.
                done = control.ShowModal(Message, Link);
            }
            else
            {
                control.QueryResult += new EventHandler<DataEventArgs<bool>>(dialog_QueryResult);
                control.Show(Message, Link);
                // In non-modal mode, done only means the dialog was shown. The user's answer comes
                // later through QueryResult.
                done = true;
            }
        }

        private void dialog_QueryResult(object sender, DataEventArgs<bool> e)
        {           
            if (QueryResult != null)
            {
                QueryResult(this, new DataEventArgs<bool>(e.Data));
            }
        }

        public override bool Execute()
        {
            facade.ServeAppController(this);
            return done;
        }
    }
}
