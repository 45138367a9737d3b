/*
 * Dialog for changing the PIN: it holds the current PIN and the new PIN twice as dependency
 * properties, checks them on save against the PIN stored in settings, and hands the pair to
 * OnClose. Callers set it up with ChangePassword and show it with ShowWindow, which clears the
 * three fields and focuses the current-PIN box. A close request never destroys the window: the
 * close is cancelled and the window hidden, so the same instance can be shown again.
 */
using Microsoft.Win32;
using Galrolia.Localization;
using QualaZo.QualaZo_II.Tools;
using QualaZo.QualaZo_II.Tools.Validators;
using QualaZo.View.GUI.GUIPhoneCTI.Dialogs;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
	public partial class EditPasswordDialog : SpecialWindow, IEditPasswordControl, IWindow, IUIControl
	{
		public static readonly DependencyProperty PinProperty = DependencyProperty.Register("Pin", typeof(string), typeof(EditPasswordDialog), new UIPropertyMetadata(""));

		public static readonly DependencyProperty NewPinProperty = DependencyProperty.Register("NewPin", typeof(string), typeof(EditPasswordDialog), new UIPropertyMetadata(""));

		public static readonly DependencyProperty NewPinRepeatProperty = DependencyProperty.Register("NewPinRepeat", typeof(string), typeof(EditPasswordDialog), new UIPropertyMetadata(""));

		/// <summary>
		/// Set by ChangePassword; decides whether the temporary-password panel shows and whether
		/// dismissing the dialog raises OnCancel.
		/// </summary>
		private bool TemporaryPassword = false;

		public string Pin
		{
			get
			{
				return (string)base.GetValue(EditPasswordDialog.PinProperty);
			}
			set
			{
				base.SetValue(EditPasswordDialog.PinProperty, value);
			}
		}

		public string NewPin
		{
			get
			{
				return (string)base.GetValue(EditPasswordDialog.NewPinProperty);
			}
			set
			{
				base.SetValue(EditPasswordDialog.NewPinProperty, value);
			}
		}

		public string NewPinRepeat
		{
			get
			{
				return (string)base.GetValue(EditPasswordDialog.NewPinRepeatProperty);
			}
			set
			{
				base.SetValue(EditPasswordDialog.NewPinRepeatProperty, value);
			}
		}

		public event EventHandler<DataEventMultiArgs<string, string>> OnClose;

		public event EventHandler OnCancel;

		public EditPasswordDialog()
		{
			this.InitializeComponent();
			this.InitCommandsHook();
			base.Closing += new CancelEventHandler(this.EditPasswordDialog_Closing);
		}

		private void EditPasswordDialog_Closing(object sender, CancelEventArgs e)
		{
			// Cancelling the close keeps the window alive for reuse; it is hidden instead, and
			// OnCancel follows only in temporary-password mode.
			e.Cancel = true;
			base.Hide();
			if (this.TemporaryPassword && this.OnCancel != null)
			{
				this.OnCancel(this, EventArgs.Empty);
			}
		}

		private void InitCommandsHook()
		{
		}

		public void ChangePassword(string Title, bool temporaryPassword)
		{
			base.Title = Title;
			this.TemporaryPassword = temporaryPassword;
			base.Topmost = true;
			// Temporary mode shows the extra panel PART_TempStack; any other call collapses it, so
			// a reused dialog never keeps the panel from an earlier temporary call.
			if (this.TemporaryPassword)
			{
				this.PART_TempStack.Visibility = Visibility.Visible;
				return;
			}
			this.PART_TempStack.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Gathers all errors into one text, shows them in a single warning dialog and returns true
		/// only when the text is empty. A wrong current PIN yields just that message and skips the
		/// other checks. Otherwise, for example, mismatched new PINs plus a validation error on the
		/// new-PIN box give two messages, each followed by a newline.
		/// </summary>
		private bool VerifyCheck()
		{
			string text = "";
			if (this.Pin != QualaZo.Properties.GalroliaSettings.Default.Pin)
			{
				text += I18N._("Password is incorrect");
			}
			else
			{
				if (this.NewPin != this.NewPinRepeat)
				{
					text = text + I18N._("Passwords don't match") + "\n";
				}
				text += ValidationHelper.GetErrors(this.PART_PinTextBox);
				if (!string.IsNullOrEmpty(ValidationHelper.GetErrors(this.PART_PinTextBox)))
				{
					text += "\n";
				}
				text += ValidationHelper.GetErrors(this.PART_NewPinTextBox);
				if (!string.IsNullOrEmpty(ValidationHelper.GetErrors(this.PART_NewPinTextBox)))
				{
					text += "\n";
				}
			}
			if (text != "")
			{
				new WpfPhoneCTIDialogControl
				{
					Type = Controller.ViewController.Dialogs.DialogType.DIALOG_OK,
					Icon = Controller.ViewController.Dialogs.DialogIcon.ICON_WARNING
				}.ShowModal(text, string.Empty);
			}
			return text == "";
		}

		/// <summary>
		/// Raises OnClose with (current PIN, new PIN) and hides only after VerifyCheck passes; on
		/// failure the dialog stays open for correction.
		/// </summary>
		private void SaveButton_Click(object sender, EventArgs e)
		{
			if (this.VerifyCheck())
			{
				if (this.OnClose != null)
				{
					this.OnClose(this, new DataEventMultiArgs<string, string>(this.Pin, this.NewPin));
				}
				base.Hide();
			}
		}

		private void DoOnCancel(object sender, EventArgs e)
		{
			base.Hide();
			if (this.TemporaryPassword && this.OnCancel != null)
			{
				this.OnCancel(this, EventArgs.Empty);
			}
		}

		public bool Visible
		{
			get
			{
				return base.IsVisible;
			}
			set
			{
				base.Show();
			}
		}

		public void ShowWindow(bool dialogMode)
		{
			// Does nothing when already visible, so a repeated call does not wipe what the user
			// has typed.
			if (!base.IsVisible)
			{
				if (dialogMode)
				{
					base.ShowDialog();
				}
				else
				{
					base.Show();
				}
				this.Pin = string.Empty;
				this.NewPin = string.Empty;
				this.NewPinRepeat = string.Empty;
				base.Focus();
				base.Activate();
				this.PART_PinTextBox.Focus();
			}
		}

		public void RestoreState()
		{
		}

		public void LockState(bool block)
		{
		}
	}
}
