namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using QualaZo.Controller.Commands;
	using QualaZo.QualaZo_II.Tools;
	using QualaZo.View.ViewApi;
	using QualaZo.View.ViewApi.ActionTab;
	using SeldaRix.Data;
	using SeldaRix.Data.History;

	/// <summary>
	/// Controller of the history tab: hands the user's history (AppUser.History) to its control and
	/// passes the control's requests (call, click, find, edit, conference) on to the action tab.
	/// </summary>
	internal class PhoneCTIHistoryBoardController : WpfGuiController, IHistoryBoardController
	{
		private IHistoryBoardControl control;
		private CommandFactory factory;
		private AppUser appUser;

		public event EventHandler<DataEventArgs<Contact>> OnCallNumber;
		public event EventHandler<DataEventArgs<Contact>> OnClickNumber;
		/// <summary>
		/// Raised when the history changes, so the count of unread missed calls can be renewed.
		/// </summary>
		public event EventHandler RefreshNotRespondedCalls;
		public event EventHandler<DataEventArgs<string>> OnClickFindContact;
		public event EventHandler<DataEventArgs<Contact>> OnClickEditContact;
		public event EventHandler<DataEventArgs<Contact>> AddContactToConference;
		public event EventHandler<DataEventArgs<Contact>> OnFindHistoryForContact;
		public event EventHandler<DataEventArgs<string>> OnFindHistoryForConference;

		internal PhoneCTIHistoryBoardController(IHistoryBoardControl ctrl, CommandFactory fctr)
		{
			control = ctrl;
			factory = fctr;

			control.OnCallNumber += (s, e) => Raise(OnCallNumber, e);
			control.OnClickNumber += (s, e) => Raise(OnClickNumber, e);
			control.OnClickFindContact += (s, e) => Raise(OnClickFindContact, e);
			control.OnClickEditContact += (s, e) => Raise(OnClickEditContact, e);
			control.AddContactToConference += (s, e) => Raise(AddContactToConference, e);
			control.OnFindHistoryForContact += (s, e) => Raise(OnFindHistoryForContact, e);
			control.OnFindHistoryForConference += (s, e) => Raise(OnFindHistoryForConference, e);
		}

		private void Raise<T>(EventHandler<DataEventArgs<T>> handler, DataEventArgs<T> e)
		{
			if (handler != null && e != null)
			{
				handler(this, e);
			}
		}

		#region IHistoryBoardController

		public void UpdateAppUser(AppUser appUser)
		{
			if (this.appUser != null)
			{
				this.appUser.History.CollectionChanged -= History_CollectionChanged;
			}
			this.appUser = appUser;
			control.AppUser = appUser;
			if (appUser != null)
			{
				appUser.History.CollectionChanged += History_CollectionChanged;
				History_CollectionChanged(this, null);
			}
		}

		/// <summary>
		/// Items are handed on only when the control is ready to reload them.
		/// </summary>
		public void UpdateItems(ICollection<HistoryItem> items)
		{
			if (control.CanReloadHistoryItems())
			{
				control.UpdateItem(items);
			}
		}

		public void RestoreState()
		{
			control.RestoreState();
		}

		#endregion

		void History_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (RefreshNotRespondedCalls != null)
			{
				RefreshNotRespondedCalls(this, EventArgs.Empty);
			}
		}

		public void RefreshHistory()
		{
			control.RefreshHistory();
		}

		public void SetSearchText(string text)
		{
			control.SetSearchText(text);
		}

		public void ShowNotRespondedHistoryFilter()
		{
			control.ShowNotRespondedHistoryFilter();
		}

		/// <summary>
		/// true while contacts are gathered for a conference, false when the gathering ends.
		/// </summary>
		public void Conference(bool isConference)
		{
			control.Conference(isConference);
		}

		internal override IWPFControl GetUserControl()
		{
			return control;
		}
	}
}
