using log4net;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi;
using QualaZo.View.ViewApi.PhoneCTI;
using SeldaRix.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;




namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
	// Token: 0x0200007B RID: 123
	public partial class DisplayWindow : SpecialWindow, IDisplayWindow, IWPFControl, IUIControl, INotifyPropertyChanged, IComponentConnector, IStyleConnector
	{
		// Token: 0x06000514 RID: 1300 RVA: 0x00074820 File Offset: 0x00072A20
		private void ParkClick(object sender, RoutedEventArgs e)
		{
			// The exchange call reference takes precedence. The SIP call ID is used only when no
			// call reference exists, and at most one park request is raised.
			if (this.OnRecordPark != null && this.AppUser != null && this.AppUser.CallReference != null)
			{
				this.OnRecordPark(this, new DataEventArgs<object>(this.AppUser.CallReference.Value.ToString()));
				return;
			}
			if (this.OnRecordPark != null && this.AppUser != null && this.AppUser.SIPCallID != null)
			{
				this.OnRecordPark(this, new DataEventArgs<object>(this.AppUser.SIPCallID.Value.ToString()));
			}
		}

		// Token: 0x06000565 RID: 1381 RVA: 0x0007B274 File Offset: 0x00079474
		public void ConfRemoveClick(object sender, RoutedEventArgs e)
		{
			ContactsListItem contactsListItem = null;
			Button button = sender as Button;
			if (button != null)
			{
				contactsListItem = (button.DataContext as ContactsListItem);
			}
			// A menu item's data context takes precedence over a button's. The handler is shared
			// by both kinds of control.
			MenuItem menuItem = sender as MenuItem;
			if (menuItem != null)
			{
				contactsListItem = (menuItem.DataContext as ContactsListItem);
			}
			if (contactsListItem != null && this.OnConfRemoveMember != null)
			{
				// The true flag tells the handler this removal came from ConfRemoveClick.
				// ConfRemoveClick2 raises the same event with false.
				this.OnConfRemoveMember(sender, new DataEventMultiArgs<ContactsListItem, bool>(contactsListItem, true));
			}
		}

		// Token: 0x06000566 RID: 1382 RVA: 0x0007B2D8 File Offset: 0x000794D8
		public void ConfDialMember(object sender, RoutedEventArgs e)
		{
			ContactsListItem contactsListItem = null;
			Button button = sender as Button;
			if (button != null)
			{
				contactsListItem = (button.DataContext as ContactsListItem);
			}
			MenuItem menuItem = sender as MenuItem;
			if (menuItem != null)
			{
				contactsListItem = (menuItem.DataContext as ContactsListItem);
			}
			if (contactsListItem != null && this.OnParticipantDialClicked != null)
			{
				this.OnParticipantDialClicked(sender, new DataEventArgs<Contact>(contactsListItem.Contact));
			}
		}

		// Token: 0x06000567 RID: 1383 RVA: 0x0007B33C File Offset: 0x0007953C
		public void ConfRemoveClick2(object sender, RoutedEventArgs e)
		{
			ContactsListItem contactsListItem = null;
			Button button = sender as Button;
			if (button != null)
			{
				contactsListItem = (button.DataContext as ContactsListItem);
			}
			MenuItem menuItem = sender as MenuItem;
			if (menuItem != null)
			{
				contactsListItem = (menuItem.DataContext as ContactsListItem);
			}
			if (contactsListItem != null && this.OnConfRemoveMember != null)
			{
				this.OnConfRemoveMember(sender, new DataEventMultiArgs<ContactsListItem, bool>(contactsListItem, false));
			}
		}

		// Token: 0x06000568 RID: 1384 RVA: 0x0007B3A0 File Offset: 0x000795A0
		public void RemoveFromConference(ContactsListItem contact)
		{
			if (contact != null)
			{
				// Matches are gathered into a separate list first, because removing items from
				// ConferenceContacts while enumerating it would throw.
				ObservableCollection<ContactsListItem> observableCollection = new ObservableCollection<ContactsListItem>();
				// Contacts with a positive Id are matched by Id, so every list entry for the same
				// stored contact is removed. Contacts without an Id can only be matched by object
				// reference.
				if (contact.Contact.Id > 0)
				{
					foreach (ContactsListItem contact2 in this.ConferenceContacts.Where(x => x.Contact.Id == contact.Contact.Id))
					{
						observableCollection.Add(contact2);
					}
					if (this.AppUser != null && this.AppUser.Contacts != null)
					{
						// The user's own contact objects with the same Id may be separate
						// instances, so their conference and mute flags are cleared as well.
						foreach (Contact appContact in this.AppUser.Contacts.Where(c => c.Id == contact.Contact.Id))
						{
							appContact.InConference = false;
							appContact.Muted = false;
						}
					}
				}
				else
				{
					foreach (ContactsListItem contact3 in this.ConferenceContacts.Where(x => x.Contact == contact.Contact))
					{
						observableCollection.Add(contact3);
					}
				}
				foreach (ContactsListItem contactsListItem in observableCollection)
				{
					contactsListItem.Contact.InConference = false;
					contactsListItem.Contact.Muted = false;
					ConferenceContacts.Remove(contactsListItem);
				}
				if (this.AppUser != null)
				{
					this.AppUser.SwitchInConferenceFlag(contact.Contact, false);
				}
			}
		}

		// Token: 0x0600060E RID: 1550 RVA: 0x0007FD6C File Offset: 0x0007DF6C
		private void OnMuteButtonClick(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;
			if (button != null)
			{
				if (button.DataContext != null && button.DataContext is ContactsListItem)
				{
					// When "mute all" is not checked, this member's mute state is toggled.
					if (!this.PART_MuteAllConf.IsChecked.Value)
					{
						if (this.OnRecordConferenceMemberMute != null)
						{
							// The requested state is the inverse of the contact's current Muted
							// flag. The flag itself is left unchanged here and is expected to be
							// updated by the handler.
							this.OnRecordConferenceMemberMute(this, new DataEventMultiArgs<ContactsListItem, bool>(button.DataContext as ContactsListItem, !(button.DataContext as ContactsListItem).Contact.Muted));
							return;
						}
					}
					else
					{
						// When "mute all" is checked, every member is muted first, then only this
						// member is unmuted.
						this.OnMuteAllClick(sender, e);
						if (this.OnRecordConferenceMemberMute != null)
						{
							this.OnRecordConferenceMemberMute(this, new DataEventMultiArgs<ContactsListItem, bool>(button.DataContext as ContactsListItem, false));
						}
					}
				}
			}
		}

		// Token: 0x0600060F RID: 1551 RVA: 0x0007FE2C File Offset: 0x0007E02C
		private void OnMuteAllClick(object sender, RoutedEventArgs e)
		{
			// One mute request is raised per participant. With no participants, nothing is raised.
			foreach (ContactsListItem contact in this.ConferenceContacts)
			{
				if (this.OnRecordConferenceMemberMute != null)
				{
					this.OnRecordConferenceMemberMute(this, new DataEventMultiArgs<ContactsListItem, bool>(contact, true));
				}
			}
		}

		// Token: 0x06000610 RID: 1552 RVA: 0x0007FE94 File Offset: 0x0007E094
		private void OnUnMuteAllClick(object sender, RoutedEventArgs e)
		{
			foreach (ContactsListItem contact in this.ConferenceContacts)
			{
				if (this.OnRecordConferenceMemberMute != null)
				{
					this.OnRecordConferenceMemberMute(this, new DataEventMultiArgs<ContactsListItem, bool>(contact, false));
				}
			}
		}

		// Token: 0x06000611 RID: 1553 RVA: 0x0007FEFC File Offset: 0x0007E0FC
		public void EditContactClick(object sender, RoutedEventArgs e)
		{
			Label label = sender as Label;
			if (label != null && label.DataContext is ContactsListItem)
			{
				ContactsListItem contactsListItem = label.DataContext as ContactsListItem;
				// Only entries of type CONTACT open details. The false flag is passed through to
				// the handler unchanged.
				if (this.OnDetailsClicked != null && contactsListItem != null && contactsListItem.ItemType == ContactsListItemType.CONTACT)
				{
					this.OnDetailsClicked(this, new DataEventMultiArgs<Contact, bool>(contactsListItem.Contact, false));
					// The info popup is closed so it does not stay over the details view.
					if (this.PART_InformationPopup.IsOpen)
					{
						this.PART_InformationPopup.IsOpen = false;
					}
				}
			}
			MenuItem menuItem = sender as MenuItem;
			if (menuItem != null && menuItem.DataContext is ContactsListItem)
			{
				ContactsListItem contactsListItem = menuItem.DataContext as ContactsListItem;
				if (this.OnDetailsClicked != null && contactsListItem != null && contactsListItem.ItemType == ContactsListItemType.CONTACT)
				{
					this.OnDetailsClicked(this, new DataEventMultiArgs<Contact, bool>(contactsListItem.Contact, false));
					if (this.PART_InformationPopup.IsOpen)
					{
						this.PART_InformationPopup.IsOpen = false;
					}
				}
			}
		}

		// Token: 0x06000612 RID: 1554 RVA: 0x0007FFE4 File Offset: 0x0007E1E4
		private void ContextMenuOpens(object sender, RoutedEventArgs e)
		{
			this.CloseInfoClick(sender, e);
			// Opening a context menu closes the info popup and also stops a popup that is still
			// waiting, so the two never overlap.
			if (this.ClickThread != null && this.ClickThread.IsAlive)
			{
				this.ClickThread.Abort();
				this.ClickThread = null;
			}
		}

		// Token: 0x06000613 RID: 1555 RVA: 0x0008001C File Offset: 0x0007E21C
		private void InfoClick(object sender, MouseButtonEventArgs e)
		{
			Border border = sender as Border;
			// A second click within 450 ms on the same item and the same border counts as a double
			// click. It cancels the pending popup and acts on the contact instead of showing its
			// info.
			if (this.ClikedTime != null && (DateTime.Now - this.ClikedTime.Value).TotalMilliseconds <= 450.0 && this.PART_InformationPopup.DataContext == border.DataContext && this.PART_InformationPopup.PlacementTarget == sender as UIElement)
			{
				if (this.ClickThread != null && this.ClickThread.IsAlive)
				{
					this.ClickThread.Abort();
					this.ClickThread = null;
				}
				if (border != null)
				{
					ContactsListItem contactsListItem = border.DataContext as ContactsListItem;
					if (contactsListItem != null && contactsListItem.ItemType == ContactsListItemType.CONTACT)
					{
						this.DoOnContactClick(contactsListItem.Contact);
						return;
					}
				}
			}
			else
			{
				// A single click records its time, so the next click can be measured against it,
				// then restarts the delayed popup for this item.
				this.ClikedTime = new DateTime?(DateTime.Now);
				if (this.ClickThread != null && this.ClickThread.IsAlive)
				{
					this.ClickThread.Abort();
					this.ClickThread = null;
				}
				if (border != null)
				{
					this.PART_InformationPopup.DataContext = border.DataContext;
					this.PART_InformationPopup.PlacementTarget = (sender as UIElement);
					this.ClickThread = new Thread(delegate()
						{
							// The popup opens only after this delay, read from the
							// "DoNotOpenTimeout" system setting with 1500 ms as the default;
							// aborting this thread before it wakes cancels the popup.
							Thread.Sleep((int)ConfigCache.Get_System_Data("System", "DoNotOpenTimeout", 1500));
							// The popup is a UI element, so it has to be opened on the dispatcher
							// thread and not on this worker thread.
							base.Dispatcher.Invoke(new Action(delegate()
								{
									if (!this.PART_InformationPopup.IsOpen)
									{
										this.PART_InformationPopup.IsOpen = true;
									}
								}));
						});
					this.ClickThread.Start();
				}
			}
		}

		// Token: 0x06000614 RID: 1556 RVA: 0x000801E4 File Offset: 0x0007E3E4
		private void CloseInfoClick(object sender, RoutedEventArgs e)
		{
			if (this.PART_InformationPopup.IsOpen)
			{
				this.PART_InformationPopup.IsOpen = false;
			}
			// The pending thread is aborted too; otherwise a popup closed here could reopen when
			// its delay runs out.
			if (this.ClickThread != null && this.ClickThread.IsAlive)
			{
				this.ClickThread.Abort();
				this.ClickThread = null;
			}
		}

		// Token: 0x140000C4 RID: 196
		// (add) Token: 0x06000903 RID: 2307 RVA: 0x000979C4 File Offset: 0x00095BC4
		// (remove) Token: 0x06000904 RID: 2308 RVA: 0x000979FC File Offset: 0x00095BFC
		public event EventHandler OnCamFlip;

		// Token: 0x140000C5 RID: 197
		// (add) Token: 0x06000906 RID: 2310 RVA: 0x00097A3C File Offset: 0x00095C3C
		// (remove) Token: 0x06000907 RID: 2311 RVA: 0x00097A74 File Offset: 0x00095C74
		public event EventHandler<DataEventArgs<object>> OnRecordGlobalPick;

		// Token: 0x140000C6 RID: 198
		// (add) Token: 0x0600090B RID: 2315 RVA: 0x00097B34 File Offset: 0x00095D34
		// (remove) Token: 0x0600090C RID: 2316 RVA: 0x00097B6C File Offset: 0x00095D6C
		public event EventHandler<DataEventMultiArgs<int, string>> OnRecordPlay;

		// Token: 0x140000C7 RID: 199
		// (add) Token: 0x0600090F RID: 2319 RVA: 0x00097C3C File Offset: 0x00095E3C
		// (remove) Token: 0x06000910 RID: 2320 RVA: 0x00097C74 File Offset: 0x00095E74
		public event EventHandler<DataEventArgs<object>> OnRecordReject;

		// Token: 0x140000C8 RID: 200
		// (add) Token: 0x06000913 RID: 2323 RVA: 0x00097D44 File Offset: 0x00095F44
		// (remove) Token: 0x06000914 RID: 2324 RVA: 0x00097D7C File Offset: 0x00095F7C
		public event EventHandler<DataEventArgs<object>> OnRecordHold;

		// Token: 0x140000C9 RID: 201
		// (add) Token: 0x06000917 RID: 2327 RVA: 0x00097E4C File Offset: 0x0009604C
		// (remove) Token: 0x06000918 RID: 2328 RVA: 0x00097E84 File Offset: 0x00096084
		public event EventHandler<DataEventArgs<object>> OnRecordTransfer;

		// Token: 0x140000CA RID: 202
		// (add) Token: 0x0600091B RID: 2331 RVA: 0x00097F54 File Offset: 0x00096154
		// (remove) Token: 0x0600091C RID: 2332 RVA: 0x00097F8C File Offset: 0x0009618C
		public event EventHandler<DataEventArgs<bool>> OnBusyPhone;

		// Token: 0x140000CB RID: 203
		// (add) Token: 0x0600091F RID: 2335 RVA: 0x0009806C File Offset: 0x0009626C
		// (remove) Token: 0x06000920 RID: 2336 RVA: 0x000980A4 File Offset: 0x000962A4
		public event EventHandler<DataEventArgs<object>> OnRecordTransfer3PTY;

		// Token: 0x140000CC RID: 204
		// (add) Token: 0x06000923 RID: 2339 RVA: 0x00098174 File Offset: 0x00096374
		// (remove) Token: 0x06000924 RID: 2340 RVA: 0x000981AC File Offset: 0x000963AC
		public event EventHandler<DataEventArgs<object>> OnRecordTransferPark;

		// Token: 0x140000CD RID: 205
		// (add) Token: 0x06000927 RID: 2343 RVA: 0x0009827C File Offset: 0x0009647C
		// (remove) Token: 0x06000928 RID: 2344 RVA: 0x000982B4 File Offset: 0x000964B4
		public event EventHandler<DataEventArgs<object>> OnRecordPark;
	}
}
