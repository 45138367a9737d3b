/*
 * Hands a group to an edit view and returns the view's result to a callback chosen by the caller.
 * EditGroup stores the callback, loads the group into the view and shows the window. When the view
 * raises its result event, DoOnEditResult forwards the event to that callback. Empty-name events
 * from the view become warning dialog commands, and commands reach the controller by visiting it.
 */
namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
	using System;
	using QualaZo.Controller.Commands;
	using QualaZo.Controller.ViewController.Commands.EditGroupControllerCommands;
	using QualaZo.View.ViewApi.ActionTab;
	using SeldaRix.Data;
	using QualaZo.QualaZo_II.Tools;


	internal class PhoneCTIEditGroupController : IEditGroupController
	{
		/// <summary>
		/// Holds a single callback. Each EditGroup call replaces it, and nothing clears it after a
		/// result.
		/// </summary>
		private OnGroupEditResultHandler handler = null;
		
		private IEditGroupControl control = null;
		private CommandFactory cFactory = null;

		#region IEditGroupController implementation

		/// <summary>
		/// Both arguments are required. Otherwise an ArgumentNullException with no parameter name
		/// is thrown and no events are subscribed.
		/// </summary>
		public PhoneCTIEditGroupController(IEditGroupControl control, CommandFactory cFactory)
		{
			if (control != null && cFactory != null)
			{
				this.cFactory = cFactory;
				this.control = control;
				this.control.OnResult += DoOnEditResult;
				this.control.OnEmptyGroupName += new EventHandler<DataEventArgs<string>>(control_OnEmptyGroupName);
			}
			else
			{
				throw new ArgumentNullException();
			}
		}

		private void control_OnEmptyGroupName(object sender, DataEventArgs<string> e)
		{
			WarningDialogCmd cmd = cFactory.GetWarrningDialogCmd();
			cmd.Message = e.Data;
			cmd.Execute();
		}
		
		#region IEditGroupController implementation
		public void EditGroup(string sTitle, Group group, bool allowMigration, OnGroupEditResultHandler handler)
		{
			// A null group or null handler throws before the stored handler or the view changes.
			if (group != null && handler != null)
			{
				this.handler = handler;
				control.Edit(sTitle, @group, allowMigration);
				control.ShowWindow(false);
			}
			else
			{
				throw new ArgumentNullException();
			}
		}
		#endregion

		#region IEditGroupControllerElement implementation
		public void ServeEditGroupController(IEditGroupControllerCmd cmd)
		{
			cmd.VisitEditGroupController(this);
		}

		public void ShowWarningDialog(string text)
		{
			WarningDialogCmd cmd = cFactory.GetWarrningDialogCmd();
			cmd.Message = text;
			cmd.Execute();
		}
		#endregion

		#region IControllerElement
		public void RestoreState()
		{
			control.RestoreState();
		}
		#endregion

		#endregion

		#region Private methods

		private void DoOnEditResult(object sender, QualaZo_II.Tools.DataEventMultiArgs<Group, string, Group> e)
		{
			// A result raised before any EditGroup call has no handler and is dropped.
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		#endregion
	}
}
