/*
 * Exposes the call window's outward events. Each event uses explicit add and remove accessors that
 * combine handlers into, or take them out of, a private delegate field of the same class. Because
 * an event with explicit accessors cannot be invoked by its own name, code that raises one must
 * invoke its field. One plain property holds an added call item.
 */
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
		public event EventHandler<DataEventArgs<ObservableCollection<ContactsListItem>>> OnCreateGroup
		{
			// Handlers go onto onCreateGroup; removing a handler that was never added leaves the
			// delegate unchanged.
			add { onCreateGroup += value; }
			remove { onCreateGroup -= value; }
		}

		public event EventHandler<DataEventArgs<ObservableCollection<ContactsListItem>>> OnUpringConference
		{
			add { onUpringConference += value; }
			remove { onUpringConference -= value; }
		}

		public event EventHandler<DataEventArgs<CallWindowItem>> OnAddToConference
		{
			add { onAddToConference += value; }
			remove { onAddToConference -= value; }
		}

		/// <summary>
		/// This is a plain wrapper over addedItemValue: the setter stores any value, null included,
		/// and raises no notification.
		/// </summary>
		public CallWindowItem AddedItem
		{
			get
			{
				return addedItemValue;
			}
			set
			{
				addedItemValue = value;
			}
		}

		public event EventHandler<DataEventMultiArgs<Contact, Group, ObservableCollection<Group>>> OnEditContactEvent
		{
			add { onEditContactEvent += value; }
			remove { onEditContactEvent -= value; }
		}

		/// <summary>
		/// The action argument is nullable, so subscribers must handle a null action.
		/// </summary>
		public event EventHandler<DataEventMultiArgs<DoubleClickAction?, Contact>> OnContactClicking
		{
			add { onContactClicking += value; }
			remove { onContactClicking -= value; }
		}

		public event EventHandler<DataEventArgs<CallWindowItem>> NewConferenceName
		{
			add { onNewConferenceName += value; }
			remove { onNewConferenceName -= value; }
		}

		public event EventHandler<DataEventArgs<ContactsListItem>> OnContactRemoveFromConference
		{
			add { onContactRemoveFromConference += value; }
			remove { onContactRemoveFromConference -= value; }
		}

		public event EventHandler<DataEventArgs<string>> OnConferenceChangeName
		{
			add { onConferenceChangeName += value; }
			remove { onConferenceChangeName -= value; }
		}
	}
}
