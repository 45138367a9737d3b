/*
 * Carries an error message with its code and source to the GUI by double dispatch. Execute hands
 * the command to the notifications controller, which calls back VisitNotificationsController to
 * log it as an error. VisitAppController instead shows an OK dialog with an error icon, modal or
 * not, and marks the command done.
 */
using QualaZo.Controller.ViewController;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.View.ViewApi;
using System;

namespace QualaZo.Controller.Commands
{
	class ErrorCmd : MessageCmd
	{
		NACode _nacode;
		EMsgSource _packetType;
		public ErrorCmd(IContentFacade fcd, IGUIDialog guiDialog) : base(fcd, guiDialog)
		{
			// Starts as NO_ERROR, so a message posted without a code still carries a defined
			// value.
			NACode = NACode.NO_ERROR;
		}
		public override bool Execute()
		{
			facade.ServeNotificationsController(this);
			// Only VisitAppController sets done; the notifications visit leaves it untouched.
			return done;
		}
		public NACode NACode { get => _nacode; set => _nacode = value; }
		public EMsgSource MessageSource { get => _packetType; set => _packetType = value; }

		public override void VisitAppController(ViewController.IGuiController controler)
		{
			IDialogControl dgCtrl = IGUIDialog.GetDialogControl();
			dgCtrl.Icon = DialogIcon.ICON_ERROR;
			dgCtrl.Type = DialogType.DIALOG_OK;
			if (Modal)
			{
				dgCtrl.ShowModal(Message, Link);
			}
			else
			{
				dgCtrl.Show(Message, Link);
			}
			done = true;
		}

		public override void VisitNotificationsController(INotificationsController controller)
		{
			controller.AddMessage(Message, EMessageType.Error, NACode, MessageSource);
		}
	}
}
