/*
 * Window for choosing one of the configured XMPP accounts to subscribe with. ShowWindow rebuilds
 * the bound xmppAccounts list from the saved settings, marks disconnected accounts as not
 * subscribable, then shows the window modal or modeless. OnXMPPAccountChecked updates rows as
 * checks report back. A click on a subscribable row toggles it and clears the other rows. OK
 * raises OnResult with the marked account's name, or OnError when none is marked. Closing, Escape
 * and Cancel only hide the window, so the same instance is reused.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Runtime.Versioning;
using System.Windows.Controls;
using QualaZo.View.ViewApi;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using System.Windows.Controls.Primitives;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.Model;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Interaction logic for XMPPSubscribeAccountControl.xaml
    /// </summary>
    public partial class XMPPSubscribeAccountControl : SpecialWindow, IXMPPSubscribeAccountControl
    {
        /// <summary>
        /// Registered as a dependency property so bindings see the collection. The constructor
        /// assigns one instance, and ShowWindow refills that instance in place.
        /// </summary>
        public static DependencyProperty xmppAccountsProperty =
            DependencyProperty.Register("xmppAccounts", typeof(ObservableCollection<XMPPAccountForSubscribe>), typeof(XMPPSubscribeAccountControl));


        public ObservableCollection<XMPPAccountForSubscribe> xmppAccounts
        {
            get { return (ObservableCollection<XMPPAccountForSubscribe>)GetValue(xmppAccountsProperty); }
            set { SetValue(xmppAccountsProperty, value); }
        }

        public XMPPSubscribeAccountControl()
        {
            InitializeComponent();
            Title = Galrolia.Localization.I18N._("Subscribing external IM account");

            //Add key binding management
            this.KeyDown += new KeyEventHandler(XMPPEditAccountControl_KeyDown);
            // Closing is cancelled and the window hidden instead, so ShowWindow can show the same
            // instance again.
            this.Closing += new CancelEventHandler(XMPPEditAccountControl_Closing);

            xmppAccounts = new ObservableCollection<XMPPAccountForSubscribe>();

        }


        #region IWindow implementation


        void XMPPEditAccountControl_Closing(object sender, CancelEventArgs e)
        {

            e.Cancel = true;
            Hide();
        }

        void XMPPEditAccountControl_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Escape)
            {
                CancelOperation();

                // Marking Escape handled stops it from reaching further handlers.
                e.Handled = true;
            }



        }
        #endregion

        #region IXMPPUserItem

        public bool Visible
        {
            get
            {
                return IsVisible;
            }

            // The setter ignores its value: assigning false still shows the window.
            set
            {
                Show();
            }

        }

        public void ShowWindow(bool dialogMode)
        {

            // Cleared on each opening so that accounts and statuses from a previous opening do not
            // remain.
            xmppAccounts.Clear();

            if (Properties.GalroliaSettings.Default.XMPPAccounts != null
                && Properties.GalroliaSettings.Default.XMPPAccounts.Accounts != null
                && Properties.GalroliaSettings.Default.XMPPAccounts.Accounts.Count > 0)
            {
                foreach (var acc in Properties.GalroliaSettings.Default.XMPPAccounts.Accounts)
                {
                    // Connected accounts keep the default CanSubscribe. Others get a Disconnected
                    // status and cannot be picked.
                    if(acc.StateType == SeldaRix.Data.XMPPState.Connected)
                        xmppAccounts.Add(new XMPPAccountForSubscribe() { AccountName = acc.DisplayInfo });
                    else
                        xmppAccounts.Add(new XMPPAccountForSubscribe() { AccountName = acc.DisplayInfo, SubscribeStatus = Galrolia.Localization.I18N._("Disconnected"), CanSubscribe = false});
                }
            }


            if (dialogMode)
            {
                // ShowDialog blocks until the dialog ends, so in dialog mode Focus and Activate
                // run only afterwards.
                ShowDialog();
            }
            else
            {
                Show();
            }
            Focus();
            Activate();
        }


        public void RestoreState()
        {


        }

        public void LockState(bool block)
        {

        }
        #endregion

        #region Event handlers

        void DoOnOk(object sender, RoutedEventArgs e)
        {

            // Takes the first marked account; if several are marked, the rest are ignored.
            var selectedElem = xmppAccounts.Where( p => p.Subscribe == true).FirstOrDefault();
            if (selectedElem == null)
            {
                // The error is raised with a null sender, and the window stays open for another
                // choice.
                OnError(null, new DataEventArgs<string>(Galrolia.Localization.I18N._("You have to select account")));
                return;
            }

            // The result carries the display text stored as AccountName, and the window is then
            // hidden.
            OnResult(sender, new DataEventArgs<string>(selectedElem.AccountName));
            CancelOperation();
            e.Handled = true;



        }

        void DoOnCancel(object sender, RoutedEventArgs e)
        {

            CancelOperation();


        }


        #endregion

        #region Internal utilities

        private void CancelOperation()
        {
            Hide();
        }


        #endregion

        #region Api

        public void OnXMPPAccountChecked(XMPPAccountForSubscribe XMPPAccount)
        {
            // Names are matched case-insensitively through ToUpper, e.g. "Work" matches "WORK". A
            // report for a name not in the list is dropped.
            XMPPAccountForSubscribe elem = xmppAccounts.Where(p => p.AccountName.ToUpper().Equals(XMPPAccount.AccountName.ToUpper())).FirstOrDefault();
            if (elem != null)
            {
                elem.CanSubscribe = XMPPAccount.CanSubscribe;
                elem.SubscribeStatus = XMPPAccount.SubscribeStatus;
                
                // With exactly one account listed, a successful check marks it automatically, so
                // OK can be pressed without clicking the row.
                if (xmppAccounts.Count == 1 && XMPPAccount.CanSubscribe.HasValue && XMPPAccount.CanSubscribe.Value)
                {
                    elem.Subscribe = true;
                }
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Called when action windows is closin and data is confirmed by user
        /// </summary>
        public event EventHandler<DataEventArgs<String>> OnResult;
        public event EventHandler<DataEventArgs<String>> OnError;

        #endregion

        /// <summary>
        /// Handler for mouse click on items in list view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListView list = sender as ListView;
            if(list.SelectedItem != null && list.SelectedItem is XMPPAccountForSubscribe)
            {
                XMPPAccountForSubscribe XmppAcc = list.SelectedItem as XMPPAccountForSubscribe;
                // Rows whose CanSubscribe is null or false ignore the click.
                if(XmppAcc.CanSubscribe.HasValue && XmppAcc.CanSubscribe.Value)
                {
                    // The old state is saved before all rows are cleared, so clicking the marked
                    // row unmarks it and clicking another row moves the mark. Example: A marked
                    // and B unmarked; clicking B leaves A false and B true.
                    bool beforeChange = XmppAcc.Subscribe;
                    foreach (var item in xmppAccounts)
                        item.Subscribe = false;
                    XmppAcc.Subscribe = !beforeChange;
                }

            }

        }
    }
}
