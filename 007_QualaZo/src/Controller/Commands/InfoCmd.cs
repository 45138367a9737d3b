/*
 * Carries a message that is either shown in a GUI dialog or added to a notifications list, through
 * visitor callbacks. Execute hands the command to the facade's notifications path and returns the
 * inherited done flag. In this class only the dialog visit sets that flag.
 */
using System;
using QualaZo.Model;
using QualaZo.Controller.ViewController;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.View.ViewApi;

namespace QualaZo.Controller.Commands
{
    /// <summary>
    /// Informacja które mogą być wyświetlone w CTI jak i w aplikacji
    /// </summary>
    internal class InfoCmd : MessageCmd
    {
        public InfoCmd(IContentFacade fcd, IGUIDialog guiDialog)
            : base(fcd, guiDialog)
        {
            // Starts at NO_ERROR so that a message with no further setup reaches the notifications
            // list with no error code.
            this.NACode = NACode.NO_ERROR;
        }

        public override bool Execute()
        {
            this.facade.ServeNotificationsController(this);
            return done;
        }

        public NACode NACode { get; set; }
        public EMsgSource MessageSource { get; set; }
        public override void VisitAppController(IGuiController controler)
        {
            IDialogControl dialog = this.IGUIDialog.GetDialogControl();
            dialog.Icon = DialogIcon.ICON_ERROR;
            dialog.Type = DialogType.DIALOG_OK;

            // Modal picks the blocking ShowModal over Show, and both receive the same Message and
            // Link.
            if (this.Modal)
            {
                dialog.ShowModal(Message, Link);
            }
            else
            {
                dialog.Show(Message, Link);
            }

            done = true;
        }

        public override void VisitNotificationsController(INotificationsController controller)
        {
            // NACode and MessageSource travel with the text, so the list entry keeps its code and
            // origin.
            controller.AddMessage(this.Message, EMessageType.Information, NACode, MessageSource);
        }
    }
}
