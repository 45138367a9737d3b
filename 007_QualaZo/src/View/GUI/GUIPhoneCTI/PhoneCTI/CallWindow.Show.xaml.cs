/*
 * Shows, focuses and tears down the call window, and switches its embedded message, SMS and
 * browser hosts on and off according to the selected item's request type. Show queues its work on
 * the dispatcher and reveals the window either through ShowDialog, through opacity and taskbar
 * state alone, or through Show(). The ShowBox, ShowSmsMsg and ShowBrowser helpers display the
 * matching host only while their conditions hold, and ShowBox and ShowSmsMsg hide their host
 * otherwise. DisconnectAll hides the window by opacity instead of closing it. It marks open SMS
 * logs as closed, disposes the text hosts, raises the visibility and close events and detaches the
 * window's event handlers.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Windows.Media.Animation;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model;
using QualaZo.Controller.ViewController;
using QualaZo.Model.CallsState;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using QualaZo.QualaZo_II.log4net;
using QualaZo.Controller.ViewController.Commands;

using SeldaRix.Data.History;
using SeldaRix.Data;

using Control = System.Windows.Controls.Control;
using DataFormats = System.Windows.Forms.DataFormats;
using FlowDirection = System.Windows.FlowDirection;
using Point = System.Windows.Point;
using RichTextBox = System.Windows.Controls.RichTextBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using System.Windows.Media.Media3D;
using QualaZo.Controller.Commands;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    public partial class CallWindow : SpecialWindow, ICallControl
    {

        #region Dependency properties
        /// <summary>
        /// Registered without metadata, so these three read as their type's default until set.
        /// </summary>
        public static DependencyProperty RouteStateProperty = DependencyProperty.Register("RouteState", typeof(RouteState), typeof(CallWindow));
        public static DependencyProperty CallStateProperty = DependencyProperty.Register("CallState", typeof(CallState), typeof(CallWindow));
        public static DependencyProperty ConfNameProperty = DependencyProperty.Register("ConfName", typeof(string), typeof(CallWindow));

        /// <summary>
        /// The callback fires only when the value changes, and each change is written to user
        /// settings and saved at once, so the choice survives restarts.
        /// </summary>
        public static DependencyProperty UseEnterToSendProperty = DependencyProperty.Register("UseEnterToSend", typeof(bool), typeof(CallWindow),
                                                                                    new PropertyMetadata(new PropertyChangedCallback((d1, d2) =>
                                                                                    {
                                                                                        QualaZo.Properties.GalroliaSettings.Default.UseEnterToSend = Equals((bool)d2.NewValue, true);
                                                                                        QualaZo.Properties.GalroliaSettings.Default.Save();
                                                                                    })));

        #endregion

        #region Commands
        public static readonly RoutedCommand CloseTabCommand = new RoutedCommand("CloseTabCommand", typeof(CallWindow));
        public static readonly RoutedCommand AddEditCommand = new RoutedCommand("AddEditCommand", typeof(CallWindow));
        public static readonly RoutedCommand RemoveContact = new RoutedCommand("RemoveContact", typeof(CallWindow));
        public static readonly RoutedUICommand CallRequestCmd = new RoutedUICommand("CallRequestCmd", "CallRequestCmd", typeof(CallWindow));
        #endregion

        /// <summary>
        /// Focuses the window itself first, then, if a tab is selected, passes focus to the editor
        /// that matches the selected item's request type.
        /// </summary>
        private void FocusElement()
        {
            TabItem selectedTabItem = this.PART_MainTabControl != null ? this.PART_MainTabControl.SelectedItem as TabItem : null;

            this.Focus();

            if (selectedTabItem != null)
            {
                // Runs only when the message editor is shown and not already focused, and the
                // selected item is a Message request.
                if (this.PART_CustomRTF != null && this.PART_CustomRTF.Visible && !this.PART_CustomRTF.Focused &&
                    this.SelectedCallWindowItem != null && SelectedCallWindowItem.ReqType == EMsgWndRequestType.Message)
                {

                    this.PART_CustomRTF.Focus();
                    // Existing draft text is selected so the user can overwrite it by typing; an
                    // empty editor gets focus only.
                    if (this.PART_CustomRTF.Text.Length > 0)
                    {
                        this.PART_CustomRTF.SelectionLength = this.PART_CustomRTF.Text.Length;
                        this.PART_CustomRTF.SelectionStart = 0;
                    }
                }
                // The SMS editor gets focus without any selection change; since ReqType has one
                // value, at most one of the two editors is focused per call.
                if (this.PART_CustomRTFSMS != null && this.PART_CustomRTFSMS.Visible && !this.PART_CustomRTFSMS.Focused &&
                  this.SelectedCallWindowItem != null && SelectedCallWindowItem.ReqType == EMsgWndRequestType.Sms)
                {

                    this.PART_CustomRTFSMS.Focus();
                }
            }

        }

        /// <summary>
        /// The work is queued with BeginInvoke, so the method returns before the window appears and
        /// can be called from a non-UI thread.
        /// </summary>
        public void Show(bool dialogMode)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (dialogMode)
                {
                    // ShowDialog blocks inside the queued callback, so Activate and the
                    // OnSetVisibility notification run only after the dialog closes.
                    this.ShowDialog();
                }
                else
                {
                    // A transparent window whose first item is a contact not numbered "Galrolia" is
                    // revealed by opacity and taskbar only. Show() is not called on this path.
                    if (this.Opacity < 1 && ObjectsCollection != null && ObjectsCollection.Count > 0 && ObjectsCollection[0].Item is Contact && (ObjectsCollection[0].Item as Contact).Number != "Galrolia")
                    {
                        if (ObjectsCollection != null && ObjectsCollection.Count > 0 && ObjectsCollection[0].Item is Contact && (ObjectsCollection[0].Item as Contact).Number != "Galrolia")
                        {
                            this.Opacity = 1;
                            this.ShowInTaskbar = true;
                        }
                        else if (ObjectsCollection != null && ObjectsCollection.Count > 0 && ObjectsCollection[0].Item is ObservableCollection<ContactsListItem>)
                        {
                            this.Opacity = 1;
                            this.ShowInTaskbar = true;
                        }
                    }
                    else
                    {
                        // A list of contacts as the first item always makes the window opaque and
                        // visible in the taskbar, whatever its earlier opacity.
                        if (ObjectsCollection != null && ObjectsCollection.Count > 0 && ObjectsCollection[0].Item is ObservableCollection<ContactsListItem>)
                        {
                            this.Opacity = 1;
                            this.ShowInTaskbar = true;
                        }
                        else
                        {
                            // Otherwise the taskbar entry follows opacity: for example, opacity 0
                            // with a first contact numbered "Galrolia" lands here, so
                            // ShowInTaskbar becomes false and Show() is called while the window is
                            // still transparent.
                            if (this.Opacity < 1)
                            {
                                this.ShowInTaskbar = false;
                            }
                            else
                            {
                                this.ShowInTaskbar = true;
                            }
                        }

                        this.Show();
                    }
                }

                // Activate and the true notification run on both non-dialog paths, including the
                // one that only changes opacity.
                this.Activate();

                if (onSetVisibility != null)
                    onSetVisibility(this, new DataEventArgs<bool>(true));
            }));
        }

        /// <summary>
        /// Shows the SMS editor host when the selected item is an Sms request and hides it
        /// otherwise; nothing happens unless PART_CustomRTFSMS exists.
        /// </summary>
        private void ShowSmsMsg()
        {
            if (SelectedCallWindowItem != null && SelectedCallWindowItem.ReqType == EMsgWndRequestType.Sms)
            {
                if (PART_CustomRTFSMS != null)
                {
                    if (PART_crtfsms != null && PART_crtfsms.IsVisible == false)
                    {
                        // Each hidden-to-shown transition adds 20 to the current height, for
                        // example 150 becomes 170; a host that is already visible leaves the
                        // height unchanged.
                        this.GridHeight = new GridLength(this.GridHeight.Value + 20);
                        this.PART_crtfsms.Show();
                        this.PART_crtfsms.OnSizeLocationChanged();
                        // The position is recalculated once now and again from the dispatcher
                        // queue at Send priority, after the current handler has finished.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                        {
                            this.PART_crtfsms.OnSizeLocationChanged();
                        }));
                    }
                }
            }
            else
            {
                if (PART_CustomRTFSMS != null)
                {
                    if (PART_crtfsms != null)
                    {
                        PART_crtfsms.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of ShowSmsMsg for Message requests, with the same guard on the host being
        /// null or already visible.
        /// </summary>
        private void ShowBox()
        {
            if (SelectedCallWindowItem != null && SelectedCallWindowItem.ReqType == EMsgWndRequestType.Message)
            {
                if (PART_CustomRTF != null)
                {
                    if (PART_crtf != null && PART_crtf.IsVisible == false)
                    {
                        // Unlike the SMS path, the height is reset from the saved splitter
                        // location rather than grown from the current value.
                        this.GridHeight = new GridLength(QualaZo.Properties.GalroliaSettings.Default.CallWindowSplitterLocation.Value);
                        this.PART_crtf.Show();
                        this.PART_crtf.OnSizeLocationChanged();
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                        {
                            this.PART_crtf.OnSizeLocationChanged();
                        }));
                    }
                }
            }
            else
            {
                if (PART_CustomRTF != null)
                {
                    if (PART_crtf != null)
                    {
                        PART_crtf.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the two browser hosts only while the window is visible and not fully transparent,
        /// so a window hidden by DisconnectAll (opacity 0) does not bring them back.
        /// </summary>
        private void ShowBrowser()
        {
            if (PART_wbo != null && PART_wbo.IsVisible == false && this.Opacity > 0d && this.IsVisible == true)
            {
                PART_wbo.Show();
            }

            if (PART_WebBrowser != null && PART_WebBrowser.Visible == false && this.Opacity > 0d && this.IsVisible == true)
            {
                PART_WebBrowser.Show();
            }
        }

        /// <summary>
        /// The position is saved before WindowState is reset, so a minimized or maximized state is
        /// not overwritten by Normal first.
        /// </summary>
        void DisconnectAll()
        {
            SaveWindowPos();

            this.WindowState = WindowState.Normal;

            foreach (CallWindowItem item in ObjectsCollection)
            {

                // For a single contact, only the most recent SMS log entry is flagged as closed;
                // contacts with an empty log are skipped.
                if (item.Item is Contact && (item.Item as Contact).SmsLog.Count > 0)
                {
                    (item.Item as Contact).SmsLog.Last().WasClosed = true;
                }
                else if (item.Item is ObservableCollection<ContactsListItem> && (item.Item as ObservableCollection<ContactsListItem>).Count > 0)
                {
                    ObservableCollection<ContactsListItem> col = item.Item as ObservableCollection<ContactsListItem>;

                    // For a contact list, the same flag is set on each member's latest SMS entry.
                    foreach (ContactsListItem con in (col))
                    {
                        if (con.Contact.SmsLog.Count > 0)
                        {
                            con.Contact.SmsLog.Last().WasClosed = true;
                        }
                    }
                }

            }

            this.CloseAllTabs();

            // The window is hidden by opacity and removal from the taskbar rather than closed, so
            // the instance stays usable for a later Show call, which restores opacity.
            this.Opacity = 0;
            this.ShowInTaskbar = false;

            // Each host is torn down in its own try block, so a failure in one is logged with its
            // message and the remaining steps still run.
            try
            {
                if (this.PART_wbo != null)
                {
                    this.PART_wbo.UnloadTarget();
                    this.PART_wbo.Hide();
                }
            }
            catch (Exception ex)
            {
                CLogger.WriteLog(ELogLevel.ERROR, "Error in CallWindow (WBO closing):" + ex.Message);
            }

            try
            {
                if (this.PART_WebBrowser != null)
                {
                    this.PART_WebBrowser.Hide();
                }
            }
            catch (Exception ex)
            {
                CLogger.WriteLog(ELogLevel.ERROR, "Error in CallWindow (WebBrowser hiding):" + ex.Message);
            }

            try
            {
                // The text host is closed and set to null, so ShowBox finds nothing to show until
                // PART_crtf is assigned again.
                if (this.PART_crtf != null)
                {
                    this.PART_crtf.Hide();
                    this.PART_crtf.Close();
                    this.PART_crtf = null;
                }
            }
            catch (Exception ex)
            {
                CLogger.WriteLog(ELogLevel.ERROR, "Error in CallWindow (textbox closing):" + ex.Message);
            }

            try
            {
                // Same for the SMS host, which turns later ShowSmsMsg calls into no-ops while it
                // is null.
                if (this.PART_crtfsms != null)
                {
                    this.PART_crtfsms.Hide();
                    this.PART_crtfsms.Close();
                    this.PART_crtfsms = null;
                }
            }
            catch (Exception ex)
            {
                CLogger.WriteLog(ELogLevel.ERROR, "Error in CallWindow (smstextbox closing):" + ex.Message);
            }

            // Listeners hear that the window is hidden before they get the close notification.
            if (this.onSetVisibility != null)
                this.onSetVisibility(this, new DataEventArgs<bool>(false));

            if (this.onCallWindowClose != null)
                this.onCallWindowClose(this, EventArgs.Empty);

            // After this, key, tab mouse-down, size and activation events no longer reach these
            // handlers on this instance unless they are subscribed again.
            this.KeyDown -= this.CallWindow_KeyDown;
            this.PART_MainTabControl.MouseDown -= this.PART_MainTabControl_MouseDown;
            this.SizeChanged -= this.CallWindow_SizeChanged;
            this.Activated -= this.CallWindow_Activated;
            this.Deactivated -= this.CallWindow_Deactivated;
        }

    }


}
