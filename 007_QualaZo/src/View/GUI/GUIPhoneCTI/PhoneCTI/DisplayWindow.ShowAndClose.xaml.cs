/*
 * Drives the pop-up window for incoming and active calls: it fills it with the caller's contact,
 * shows it above other windows, and hides it again when the call ends. The ShowWindow overloads
 * merge the new contact with the previous one, possibly restart showingTimer, set Contact and then
 * call RestoreFromTray. RestoreFromTray queues two dispatcher actions: a Background one that
 * positions the window and shows it when a call is active, then an ApplicationIdle one that forces
 * it visible and refreshes the channel list. Closing never destroys the window; CloseWindow hides
 * it with Opacity 0 and sets WasClosed, which blocks RestoreFromTray until a ShowWindow call
 * clears it.
 */
using System;
using System.Windows;
using Galrolia.Localization;
using QualaZo.Properties;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi.PhoneCTI;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    ///  Œwindow które jest pokazywane przy nadchodzacym telefonie
    /// </summary>
    public partial class DisplayWindow : SpecialWindow, IDisplayWindow
    {
        /// <summary>
        /// Okno ustawiania kami
        /// </summary>
        public void ShowCamControls(bool show)
        {
            // The Off and On buttons of each camera setting are shown in turn, so exactly one of
            // each pair is visible while the controls are shown.
            if (show == true)
            {
                PART_CamControls.Visibility = Visibility.Visible;
                PART_CamFlip.Visibility = Visibility.Visible;
                // For example, with ShowIncomingVideo true the Off button is visible and the On
                // button is collapsed, so the button offered is the one that changes the current
                // setting.
                PART_CamDisplayOff.Visibility = GalroliaSettings.Default.ShowIncomingVideo == false
                    ? System.Windows.Visibility.Collapsed
                    : System.Windows.Visibility.Visible;
                PART_CamDisplayOn.Visibility = GalroliaSettings.Default.ShowIncomingVideo == true
                    ? System.Windows.Visibility.Collapsed
                    : System.Windows.Visibility.Visible;
                PART_CamPrevOff.Visibility = GalroliaSettings.Default.ShowOutgoingVideo == false
                    ? System.Windows.Visibility.Collapsed
                    : System.Windows.Visibility.Visible;
                PART_CamPrevOn.Visibility = GalroliaSettings.Default.ShowOutgoingVideo == true
                    ? System.Windows.Visibility.Collapsed
                    : System.Windows.Visibility.Visible;
                PART_CamSendOff.Visibility = GalroliaSettings.Default.StartVideoCall == false
                    ? System.Windows.Visibility.Collapsed
                    : System.Windows.Visibility.Visible;
                PART_CamSendOn.Visibility = GalroliaSettings.Default.StartVideoCall == true
                    ? System.Windows.Visibility.Collapsed
                    : System.Windows.Visibility.Visible;
            }
            else
            {
                // Hiding collapses every camera element, including both buttons of each pair,
                // whatever the settings say.
                PART_CamControls.Visibility = System.Windows.Visibility.Collapsed;
                PART_CamFlip.Visibility = System.Windows.Visibility.Collapsed;
                PART_CamDisplayOff.Visibility = System.Windows.Visibility.Collapsed;
                PART_CamDisplayOn.Visibility = System.Windows.Visibility.Collapsed;
                PART_CamPrevOff.Visibility = System.Windows.Visibility.Collapsed;
                PART_CamPrevOn.Visibility = System.Windows.Visibility.Collapsed;
                PART_CamSendOff.Visibility = System.Windows.Visibility.Collapsed;
                PART_CamSendOn.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Reference to own handle
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.Control GetHandle()
        {
            // Returns the window itself, typed as a Control, so callers through the interface can
            // reach the WPF element.
            return this;
        }

        /// <summary>
        /// Notify change of the visibility
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> OnSetVisibility;

        /// <summary>
        ///  Initialize position of the window
        /// </summary>
        private void InitPosition()
        {
            // The saved position is applied only when the window sits in the upper half of the
            // primary screen. On a 1080-pixel screen, Top 300 is below 540 and gets the saved
            // SmallCallWndPosX/Y, while Top 700 keeps its place.
            if (Top < SystemParameters.PrimaryScreenHeight / 2)
            {
                Left = GalroliaSettings.Default.SmallCallWndPosX;
                Top = GalroliaSettings.Default.SmallCallWndPosY;
            }
            MoveDrop();
        }

        /// <summary>
        /// Otwiera okno z informacjami
        /// </summary>
        public void ShowWindow(Contact contact, Contact holded, ECallState? state = null)
        {
            // Camera controls start hidden on every new display and are shown again only through a
            // later ShowCamControls(true) call.
            ShowCamControls(false);
            if (AppUser != null)
            {
                try
                {
                    // Fields from the user's stored contact with the same number are copied onto
                    // the passed contact. If no match is found, or the lookup throws, the passed
                    // contact is used as it came in.
                    Contact tmp = AppUser.FindContactByNumber(contact.SelectedNumber);
                    if (tmp != null)
                    {
                        contact.Info = tmp.Info;
                        contact.CLIR = tmp.CLIR;
                        contact.AppInfo = tmp.AppInfo;
                        contact.AppInfoTime = tmp.AppInfoTime;
                        contact.CustomState = tmp.CustomState;
                    }
                }
                catch { }
            }
            // Clearing WasClosed lets RestoreFromTray act again after an earlier CloseWindow.
            WasClosed = false;
            // Nothing more happens when the user has turned off the call window or when
            // showingLock is set. The contact is not stored and the window is not restored.
            if (GalroliaSettings.Default.DisplayCallWindow && showingLock == false)
            {
                //Reset timer
                if (this.CallState.State == CallStates.Error || 
                    (GalroliaSettings.Default.HideCallWnd && this.CallState != null 
                        && !this.CallState.State.ToString().ToLower().Contains("outgoing")))
                {
                    // The timer restarts on an error state, or when HideCallWnd is on and the
                    // state's name has no "outgoing" in it, checked case-insensitively. For
                    // example, OutgoingRequest contains "outgoing", so it does not restart the
                    // timer.
                    showingTimer.Restart();
                }
                // For these four call states, details missing from the new contact are taken from
                // the contact shown so far, so an update carrying less data does not blank the
                // window.
                if (state != null && 
                    (state.Value == ECallState.ALERTING ||
                    state.Value == ECallState.NEW_CALL ||
                    state.Value == ECallState.CONNECT ||
                    state.Value == ECallState.DISCONNECT))
                {
                    if (Contact != null)
                    {
                        Contact oldContact = this.Contact;
                        // For example, if a CONNECT update brings a contact with an empty number
                        // while the shown contact has one, the old number is kept on the new
                        // contact.
                        if (string.IsNullOrEmpty(contact.SelectedNumber) && !string.IsNullOrEmpty(oldContact.SelectedNumber))
                            contact.SelectedNumber = oldContact.SelectedNumber;
                        if (string.IsNullOrEmpty(contact.Comment) && !string.IsNullOrEmpty(oldContact.Comment))
                            contact.Comment = oldContact.Comment;
                    }
                }
                // The held contact goes into SuspendedContact, which the second overload never
                // sets.
                Contact = contact;
                SuspendedContact = holded;
                RestoreFromTray();
            }
        }

        /// <summary>
        ///  Opens the form with the caller information
        /// </summary>
        public void ShowWindow(Contact contact, ECallState? state = null)
        {
            // Unlike the overload above, this one skips the contact lookup and the
            // DisplayCallWindow and showingLock checks, so it always stores the contact and calls
            // RestoreFromTray.
            ShowCamControls(false);
            WasClosed = false;
            //Reset timer
            if (this.CallState.State == CallStates.Error || 
                (GalroliaSettings.Default.HideCallWnd && this.CallState != null
                    && !this.CallState.State.ToString().ToLower().Contains("outgoing")))
            {
                showingTimer.Restart();
            }
            if (state != null &&
                (state.Value == ECallState.ALERTING ||
                state.Value == ECallState.NEW_CALL ||
                state.Value == ECallState.CONNECT ||
                state.Value == ECallState.DISCONNECT))
            {
                if (Contact != null)
                {
                    Contact oldContact = this.Contact;
                    if (string.IsNullOrEmpty(contact.SelectedNumber) && !string.IsNullOrEmpty(oldContact.SelectedNumber))
                        contact.SelectedNumber = oldContact.SelectedNumber;
                    if (string.IsNullOrEmpty(contact.Comment) && !string.IsNullOrEmpty(oldContact.Comment))
                        contact.Comment = oldContact.Comment;
                }
            }
            Contact = contact;
            RestoreFromTray();
        }

        /// <summary>
        ///  Refresh channel selection
        /// </summary>
        public void RefreshChannelList()
        {
            // Toggling the flag changes its value on every call. The visibility check is queued at
            // ApplicationIdle so it reads PART_ChannelList after pending updates have been
            // processed.
            RefreshChannelListFlag = !RefreshChannelListFlag;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                {
                    if (PART_ChannelList.HasItems)
                    {
                        PART_ChannelListBorder.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        PART_ChannelListBorder.Visibility = System.Windows.Visibility.Collapsed;
                        // An empty channel list in the EndCall state means nothing is left to
                        // show, so the window closes itself.
                        if (this.CallState != null)
                            if (this.CallState.State == CallStates.EndCall)
                                CloseWindow();
                    }
                }));
        }

        /// <summary>
        ///  Przywraca okno ze schowka, przy zmianach
        /// </summary>
        public void RestoreFromTray()
        {
            // After CloseWindow, restore requests are ignored until a ShowWindow call resets
            // WasClosed.
            if (WasClosed == false)
            {
                // While a conference is still being built and the window is already visible, it is
                // left as it is.
                if (IsConference == true && IsConferenceComplete == false && Opacity > 0)
                {
                    return;
                }
                // The first queued action runs at Background priority. It positions the window and
                // shows it only when there is a call or one of the listed states.
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        InitPosition();
                        if ((AppUser != null && AppUser.HasAnyCall) || this.CallState.State == CallStates.Error
                            || this.CallState.State == CallStates.OutgoingRequest
                            || this.CallState.State == CallStates.HandsetUpRequest
                            || this.CallState.State == CallStates.HoldOn)
                        {
                            if (OnSetVisibility != null)
                            {
                                OnSetVisibility(this, new DataEventArgs<bool>(true));
                            }
                            // Setting Topmost to false and then true applies the topmost state
                            // again, so the window comes back above other windows.
                            this.Topmost = false;
                            this.Topmost = true;
                            // A window hidden through Opacity 0 is not shown here; the
                            // ApplicationIdle action below makes it visible.
                            if (Opacity != 0)
                                Show();
                            this.InvalidateVisual();
                        }
                    }), System.Windows.Threading.DispatcherPriority.Background);
                // The second action runs at ApplicationIdle, which is a lower priority, so it
                // comes after the Background one. It shows the window with full opacity whether or
                // not the condition above held.
                this.Dispatcher.BeginInvoke(new Action(() =>
                   {
                       this.Topmost = false;
                       this.Topmost = true;
                       if (Opacity <= 0)
                       {
                           Show();
                           Opacity = 1;
                       }
                       else
                       {
                           Show();
					       Opacity = 1;
                       }
                       // The channel list refresh can call CloseWindow itself when the list is
                       // empty and the call has ended.
                       RefreshChannelList();
                       // The green handset button gets focus only when IsCallWindVisible is false.
                       if (!IsCallWindVisible)
                       {
                           this.PART_GreenHandsetBtn.Focus();
                       }
                   }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        ///  Będzie wywołane kiedy okno będzie zamykane
        /// </summary>
        /// <param name="sender">Obiekt wywołujący</param>
        /// <param name="e">Zdarzenie wywołujące</param>
        public void DisplayWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing a conference window clears the conference ID and state of every member
            // contact and drops the list, so a later call starts without conference data.
            if (IsConference == true)
            {
                IsConference = false;
                foreach (var contactListItem in ConferenceContacts)
                {
                    contactListItem.Contact.ConfID = null;
                    contactListItem.Contact.ConfState = null;
                }
                ConferenceContacts.Clear();
                ConferenceContacts = null;
                OpenConference = false;
            }
            CloseWindow();
            // Cancelling the close keeps the window object alive for reuse; CloseWindow has
            // already hidden it.
            if (e != null)
                e.Cancel = true;
        }

        /// <summary>
        ///  Wywolywane w momencie zakonczenia rozmowy  
        /// </summary>
        public void CloseWindow()
        {
            // The info panel is closed in both branches. It is the only step taken for a
            // conference besides resetting the title and status.
            CloseInfoClick(this, null);
            if (!IsConference)
            {
                if (OnSetVisibility != null)
                {
                    OnSetVisibility(this, new DataEventArgs<bool>(false));
                }
                if (OnDisplayWindowClose != null)
                {
                    OnDisplayWindowClose(this, EventArgs.Empty);
                }
                // Outside a conference, transfer is disabled, the lock and timer are reset, and
                // Opacity 0 hides the window without closing it. WasClosed then blocks any restore
                // until the next ShowWindow.
                this.CallState.IsTransferEnabled = false;
                showingLock = false;
                showingTimer.Stop();
                Opacity = 0;
                WasClosed = true;
            }
            else
            {
                // In a conference the window stays on screen with no contact. The status text is
                // empty for an open conference and reads "Assembling conference" otherwise.
                Contact = null;
                if (OpenConference)
                    ErrorStatus = "";
                else
                    ErrorStatus = I18N._("Assembling conference");
                this.Title = I18N._("Outgoing Call");
            }
        }

        public event EventHandler<DataEventMultiArgs<CallRequest?, object, IRouteState>> OnRequestCallChange;

        public event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<object>> OnParkCall;

        /// <summary>
        /// Raised from CloseWindow only when no conference is active, after OnSetVisibility reports
        /// false.
        /// </summary>
        public event System.EventHandler OnDisplayWindowClose;

        public event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<SeldaRix.Data.Contact>> OnShwoMoreRequest { add { } remove { } }

        public event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<string>> OnNumberSelectEvent { add { } remove { } }

        public event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<SeldaRix.Data.Contact, bool>> OnEditContact;

        public event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<object>> OnRecordClick;

        public event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<object>> OnRecordPick;

        public event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<SeldaRix.Data.Contact>> OnAddContact;

        public event EventHandler<DataEventArgs<bool>> OnCamDisplayState;

        public event EventHandler<DataEventArgs<bool>> OnCamPreviewState;

        public event EventHandler<DataEventArgs<bool>> OnCamSendState;
    }
}
