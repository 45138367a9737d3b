using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi;
using SeldaRix.Data;
using QualaZo.View.GUI.GUIPhoneCTI.Special;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
	/// <summary>
	/// Interaction logic for CallWindow.xaml
	/// </summary>
	public partial class CallWindow : SpecialWindow, ICallControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Each event keeps its handlers in its own delegate field. Adding the same handler twice
		/// makes it run twice, and removing one that was never added leaves the list unchanged.
		/// </summary>
		public event EventHandler<DataEventArgs<ObservableCollection<ContactsListItem>>> OnCreateGroup
		{
			add { cti += value; }
			remove { cti -= value; }
		}

		public event EventHandler<DataEventArgs<ObservableCollection<ContactsListItem>>> OnUpringConference
		{
			add { ctj += value; }
			remove { ctj -= value; }
		}

		public event EventHandler<DataEventArgs<CallWindowItem>> OnAddToConference
		{
			add { ctk += value; }
			remove { ctk -= value; }
		}

		/// <summary>
		/// The setter stores any value as given, null included, and raises no PropertyChanged, so
		/// bindings to this property are not refreshed.
		/// </summary>
		public CallWindowItem AddedItem
		{
			get
			{
				return cts;
			}
			set
			{
				cts = value;
			}
		}

		public event EventHandler<DataEventMultiArgs<Contact, Group, ObservableCollection<Group>>> OnEditContactEvent
		{
			add { ctl += value; }
			remove { ctl -= value; }
		}

		public event EventHandler<DataEventMultiArgs<DoubleClickAction?, Contact>> OnContactClicking
		{
			add { ctm += value; }
			remove { ctm -= value; }
		}

		public event EventHandler<DataEventArgs<CallWindowItem>> NewConferenceName
		{
			add { ctn += value; }
			remove { ctn -= value; }
		}

		public event EventHandler<DataEventArgs<ContactsListItem>> OnContactRemoveFromConference
		{
			add { cto += value; }
			remove { cto -= value; }
		}

		public event EventHandler<DataEventArgs<string>> OnConferenceChangeName
		{
			add { ctp += value; }
			remove { ctp -= value; }
		}
	}
}
