/*
 * Nested helpers for the call window: builders that host the message and SMS rich-text editors and
 * the web browser in overlays placed over layout elements, and small objects that carry captured
 * state for predicates and for work run after a pause. The editor builders tear down any earlier
 * overlay and its handlers before creating a new one, so repeated calls leave exactly one editor
 * of each kind wired to the window's handlers. The web browser builder also positions the window
 * from saved settings and creates its overlay only once. The other classes each hold one value,
 * such as a date, a call item, a contact or a registry key name, that their methods compare
 * against or act on.
 */
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using Galrolia.Localization;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.Model;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.Dialogs;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi;
using SeldaRix.Data.History;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
	public partial class CallWindow : SpecialWindow, ICallControl, IWPFControl, IUIControl, INotifyPropertyChanged
	{
		private struct INTERNET_CONNECTED_INFO
		{
			public int dwConnectedState;

			public int dwFlags;
		}

		private sealed partial class MessageBoxBuilder
		{
			/// <summary>
			/// Rebuilds the message editor over the Grid passed as sender; a sender of any other
			/// type leaves the current editor as it is. Old handlers are removed before the old
			/// overlay closes so the replaced editor no longer reaches the window, and any
			/// exception is swallowed.
			/// </summary>
			public void GenerateMessageBox()
			{
				try
				{
					DateTime now = DateTime.Now;
					this.owner.PART_CustomRTFPlacementTarget = (this.sender as Grid);
					if (this.owner.PART_CustomRTFPlacementTarget != null)
					{
						if (this.owner.PART_CustomRTF != null)
						{
							this.owner.PART_CustomRTF.TextChanged -= new EventHandler(this.owner.PART_CustomRTF_TextChanged);
							this.owner.PART_CustomRTF.GotFocus -= new EventHandler(this.owner.PART_CustomRTF_GotFocus);
							this.owner.PART_CustomRTF.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.owner.PART_CustomRTF_KeyDown);
						}
						if (this.owner.PART_crtf != null)
						{
							this.owner.PART_crtf.Close();
							this.owner.PART_crtf = null;
						}
						this.owner.PART_crtf = new CustomRTFOverlay(this.owner.PART_CustomRTFPlacementTarget);
						this.owner.PART_CustomRTF = this.owner.PART_crtf.CustomRTFChild;
						// The tag tells the shared handlers which editor raised an event; the SMS
						// editor uses "Sms".
						this.owner.PART_CustomRTF.Tag = "Message";
						this.owner.PART_CustomRTF.TextChanged += new EventHandler(this.owner.PART_CustomRTF_TextChanged);
						this.owner.PART_CustomRTF.GotFocus += new EventHandler(this.owner.PART_CustomRTF_GotFocus);
						this.owner.PART_CustomRTF.KeyDown += new System.Windows.Forms.KeyEventHandler(this.owner.PART_CustomRTF_KeyDown);
					}
					TimeSpan timeSpan = DateTime.Now - now;
					Debug.WriteLine(string.Format("Generate Message Box: {0} ms", timeSpan.TotalMilliseconds));
				}
				catch
				{
				}
			}
		}

		private sealed class SmsBoxBuilder
		{
			public CallWindow owner;

			public object sender;

			public SmsBoxBuilder()
			{
			}

			/// <summary>
			/// Same rebuild as GenerateMessageBox for the SMS editor, with its own overlay and
			/// placement target kept apart from the message editor's.
			/// </summary>
			public void GenerateSmsBox()
			{
				try
				{
					DateTime now = DateTime.Now;
					this.owner.PART_CustomRTFPlacementTargetSMS = (this.sender as Grid);
					if (this.owner.PART_CustomRTFPlacementTargetSMS != null)
					{
						if (this.owner.PART_CustomRTFSMS != null)
						{
							this.owner.PART_CustomRTFSMS.TextChanged -= new EventHandler(this.owner.PART_CustomRTF_TextChanged);
							this.owner.PART_CustomRTFSMS.GotFocus -= new EventHandler(this.owner.PART_CustomRTF_GotFocus);
							this.owner.PART_CustomRTFSMS.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.owner.PART_CustomRTF_KeyDown);
						}
						if (this.owner.PART_crtfsms != null)
						{
							this.owner.PART_crtfsms.Close();
							this.owner.PART_crtfsms = null;
						}
						this.owner.PART_crtfsms = new CustomRTFOverlay(this.owner.PART_CustomRTFPlacementTargetSMS);
						this.owner.PART_CustomRTFSMS = this.owner.PART_crtfsms.CustomRTFChild;
						this.owner.PART_CustomRTFSMS.Tag = "Sms";
						this.owner.PART_CustomRTFSMS.TextChanged += new EventHandler(this.owner.PART_CustomRTF_TextChanged);
						this.owner.PART_CustomRTFSMS.GotFocus += new EventHandler(this.owner.PART_CustomRTF_GotFocus);
						this.owner.PART_CustomRTFSMS.KeyDown += new System.Windows.Forms.KeyEventHandler(this.owner.PART_CustomRTF_KeyDown);
						TimeSpan timeSpan = DateTime.Now - now;
						Debug.WriteLine(string.Format("Generate SMS Box: {0} ms", timeSpan.TotalMilliseconds));
					}
				}
				catch
				{
				}
			}
		}

		private sealed class WebBrowserBoxBuilder
		{
			public CallWindow owner;

			public object sender;

			public WebBrowserBoxBuilder()
			{
			}

			public void GenerateWebBrowserBox()
			{
				try
				{
					// Saved positions below -1000 count as unset and the window is centred on the
					// primary screen, e.g. a 1920-wide screen and an 800-wide window give Left =
					// 960 - 400 = 560.
					if (QualaZo.Properties.GalroliaSettings.Default.CallWindowPosX >= -1000.0)
					{
						this.owner.Left = (double)QualaZo.Properties.GalroliaSettings.Default.CallWindowPosX;
					}
					else
					{
						this.owner.Left = SystemParameters.PrimaryScreenWidth / 2.0 - this.owner.Width / 2.0;
					}
					if ((double)QualaZo.Properties.GalroliaSettings.Default.CallWindowPosY >= -1000.0)
					{
						this.owner.Top = (double)QualaZo.Properties.GalroliaSettings.Default.CallWindowPosY;
					}
					else
					{
						this.owner.Top = SystemParameters.PrimaryScreenHeight / 2.0 - this.owner.Height / 2.0;
					}
					DateTime now = DateTime.Now;
					this.owner.PART_WebBrowserPlacementTarget = (this.sender as ScrollViewer);
					if (this.owner.PART_WebBrowserPlacementTarget != null)
					{
						// The browser overlay is built and wired once; later calls only move it to
						// the new placement target and reload the message log.
						if (this.owner.PART_wbo == null)
						{
							this.owner.PART_wbo = new WebBrowserOverlay(this.owner.PART_WebBrowserPlacementTarget);
							GC.KeepAlive(this.owner.PART_wbo);
							this.owner.PART_WebBrowser = this.owner.PART_wbo.WebBrowser;
							GC.KeepAlive(this.owner.PART_WebBrowser);
							this.owner.PART_WebBrowser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.owner.PART_WebBrowser_Navigating);
							this.owner.PART_WebBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.owner.webBrowser_DocumentCompleted);
							this.owner.PART_wbo.Activated += new EventHandler(this.owner.PART_wbo_Activated);
							this.owner.PART_WebBrowser.PreviewKeyDown += new PreviewKeyDownEventHandler(this.owner.PART_WebBrowser_PreviewKeyDown);
							this.owner.RefreshMessageLog();
							// Hooks the context menu handler on the loaded document each time a
							// document finishes loading.
							this.owner.PART_WebBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.AttachContextMenuHandler);
						}
						else
						{
							this.owner.PART_wbo.SetPlacementTarget(this.owner.PART_WebBrowserPlacementTarget);
							this.owner.RefreshMessageLog();
						}
						this.owner.Focus();
						this.owner.Activate();
					}
					TimeSpan timeSpan = DateTime.Now - now;
					Debug.WriteLine(string.Format("Generate WebBrowser Box: {0} ms", timeSpan.TotalMilliseconds));
				}
				catch
				{
				}
			}

			private void AttachContextMenuHandler(object obj, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e_)
			{
				this.owner.PART_WebBrowser.Document.ContextMenuShowing += new System.Windows.Forms.HtmlElementEventHandler(this.owner.Document_ContextMenuShowing);
			}
		}

		private sealed class SmsDateFilter
		{
			public DateTime? date;

			public SmsDateFilter()
			{
			}

			/// <summary>
			/// When date is null the lifted comparison is false for every item, so no content
			/// counts as earlier.
			/// </summary>
			public bool HasContentBefore(SmsLogItem l)
			{
				return l.ContentList.Any((SmsLogItem.SmsContentItem c) => c.ArrivalTime < this.date);
			}

			public bool IsBefore(SmsLogItem.SmsContentItem c)
			{
				return c.ArrivalTime < this.date;
			}
		}

		private sealed class PreviewFooterKey
		{
			public string keyName;

			public CallWindow owner;

			public PreviewFooterKey()
			{
			}
		}

		private sealed class PreviewFooterRestorer
		{
			public CallWindow.PreviewFooterKey footerKey;

			public string old_footer;

			public PreviewFooterRestorer()
			{
			}

			/// <summary>
			/// Waits one second, then writes the saved value back to "footer" under the
			/// current-user key; a missing key is skipped. If opening or writing the key throws,
			/// the catch shows the print preview dialog.
			/// </summary>
			public void RestoreFooter()
			{
				Thread.Sleep(1000);
				try
				{
					using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(this.footerKey.keyName, true))
					{
						if (registryKey != null)
						{
							registryKey.SetValue("footer", this.old_footer);
						}
					}
				}
				catch
				{
					this.footerKey.owner.PART_WebBrowser.ShowPrintPreviewDialog();
				}
			}
		}

		private sealed class PrintFooterKey
		{
			public string keyName;

			public CallWindow owner;

			public PrintFooterKey()
			{
			}
		}

		private sealed class PrintFooterRestorer
		{
			public CallWindow.PrintFooterKey footerKey;

			public string old_footer;

			public PrintFooterRestorer()
			{
			}

			/// <summary>
			/// Same restore as the preview variant, but when opening or writing the key throws, the
			/// catch runs the document's Print command.
			/// </summary>
			public void RestoreFooter()
			{
				Thread.Sleep(1000);
				try
				{
					using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(this.footerKey.keyName, true))
					{
						if (registryKey != null)
						{
							registryKey.SetValue("footer", this.old_footer);
						}
					}
				}
				catch
				{
					this.footerKey.owner.PART_WebBrowser.Document.ExecCommand("Print", true, null);
				}
			}
		}

		private sealed class UnreadSmsFilter
		{
			public CallWindowItem item;

			public UnreadSmsFilter()
			{
			}

			/// <summary>
			/// Matches unread SMS entries whose ConfId equals the conference of the captured call
			/// item.
			/// </summary>
			public bool IsUnreadInConference(SmsLogItem i)
			{
				return i.IsUnread && i.ConfId == this.item.ConferenceID;
			}
		}

		private sealed class InformationPopupOpener
		{
			public CallWindow owner;

			public System.Windows.Input.MouseButtonEventArgs e;

			public InformationPopupOpener()
			{
			}

			/// <summary>
			/// Blocks the calling thread for 500 ms, then queues the open on the window's
			/// dispatcher at ContextIdle priority, so it runs after higher-priority dispatcher
			/// work.
			/// </summary>
			public void OpenDelayed()
			{
				Thread.Sleep(500);
				this.owner.Dispatcher.BeginInvoke(new Action(delegate()
				{
					if (this.owner.PART_InformationPopup.PlacementTarget != null && QualaZo.Properties.GalroliaSettings.Default.ShowInfo)
					{
						this.owner.PART_InformationPopup.IsOpen = true;
						double actualWidth = this.owner.Part_PopupBody.ActualWidth;
						this.owner.PART_InformationPopup.IsOpen = true;
						this.e.Handled = true;
						return;
					}
				}), System.Windows.Threading.DispatcherPriority.ContextIdle, new object[0]);
			}

			public void Open()
			{
				// Opens only when the popup has a placement target and the ShowInfo setting is on;
				// the mouse event is then marked handled.
				if (this.owner.PART_InformationPopup.PlacementTarget != null && QualaZo.Properties.GalroliaSettings.Default.ShowInfo)
				{
					this.owner.PART_InformationPopup.IsOpen = true;
					double actualWidth = this.owner.Part_PopupBody.ActualWidth;
					this.owner.PART_InformationPopup.IsOpen = true;
					this.e.Handled = true;
				}
			}
		}

		private sealed class ContactMatcher
		{
			public ContactsListItem contact;

			public ContactMatcher()
			{
			}

			public bool IsSameListItem(ContactsListItem c)
			{
				return c.Contact.Id == this.contact.Contact.Id;
			}

			public bool IsSameContact(SeldaRix.Data.Contact cont)
			{
				return cont.Id == this.contact.Contact.Id;
			}

			/// <summary>
			/// Unsaved entries have Id 0; two such entries match when their first phone numbers are
			/// equal. The captured contact must have at least one phone, since First throws on an
			/// empty list.
			/// </summary>
			public bool IsSameUnsavedNumber(ContactsListItem c)
			{
				return c.Contact.Id == 0 && c.Contact.Phones != null && c.Contact.Phones.Count > 0 && this.contact.Contact.Phones.First<SeldaRix.Data.Phone>().Number == c.Contact.Phones.First<SeldaRix.Data.Phone>().Number;
			}
		}
	}
}
