/*
 * A reusable WPF window for editing one XMPP chat account. Edit takes the account, makes a working
 * copy, picks a server preset and sets the port box. Choosing a preset in CBServer writes that
 * preset's server and port into the copy. OK checks the inputs and tries to resolve the host,
 * writes the copy's fields back into the original account, raises OnResult and hides the window.
 * Closing only hides the window, so the same instance can be shown again. Edit must run before OK
 * or a preset change, since both read the copy and OK writes into the stored account.
 */
using bedrock.net;
using Galrolia.Localization;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi;
using SeldaRix.Data;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Interaction logic for XMPPEditAccountControl.xaml
    /// </summary>
    public partial class XMPPEditAccountControl : SpecialWindow, IXMPPEditAccountControl
    {
        #region dependacy properties
        /// <summary>
        /// Server presets offered in CBServer. The property has no default value, so it stays null
        /// until the constructor fills it.
        /// </summary>
        public ObservableCollection<XMPPAccountsType> xmppAccountsType
        {
            get { return (ObservableCollection<XMPPAccountsType>)GetValue(xmppAccountsTypeProperty); }
            set { SetValue(xmppAccountsTypeProperty, value); }
        }
        public static DependencyProperty xmppAccountsTypeProperty =
                DependencyProperty.Register("xmppAccountsType",
                typeof(ObservableCollection<XMPPAccountsType>), typeof(XMPPEditAccountControl));
        #endregion
        #region public
        /// <summary>
        /// The caller's account passed to Edit. A successful OK overwrites its fields in place,
        /// while the dialog itself edits copyXMPPAccount.
        /// </summary>
        public XMPPAccount XMPPAccount;

        /// <summary>
        /// Ustawia i odczytuje treść błędu
        /// </summary>
        public string XMPPAccountError
        {
            get { return (string)GetValue(XMPPAccountErrorProperty); }
            set { SetValue(XMPPAccountErrorProperty, value); }
        }
        /// <summary>
        /// An empty string means there is no error. It is reset on Cancel and on a successful OK.
        /// </summary>
        public static readonly DependencyProperty XMPPAccountErrorProperty =
            DependencyProperty.Register("XMPPAccountError",
                                     typeof(string), typeof(XMPPEditAccountControl),
                                     new UIPropertyMetadata(""));

        public XMPPEditAccountControl()
        {
            InitializeComponent();

            Title = I18N._("External IM account edition"); //@_("External IM account edition")
            this.KeyDown += new KeyEventHandler(XMPPEditAccountControl_KeyDown);
            this.Closing +=new System.ComponentModel.CancelEventHandler(XMPPEditAccountControl_Closing);

            xmppAccountsType = new ObservableCollection<XMPPAccountsType>();
            // Order matters: Edit uses the first entry as the default for new accounts and the
            // last entry as the custom choice for unknown servers. The custom entry has no server
            // and sets expandAdvancedSettings, so the user types the server and port.
            xmppAccountsType.Add(new XMPPAccountsType() {id=1, name="Facebook", server="chat.facebook.com", port=5222,  expandAdvancedSettings=false });
            xmppAccountsType.Add(new XMPPAccountsType() { id = 2, name = "Gmail", server = "gmail.com", port = 5222,  expandAdvancedSettings = false });
            xmppAccountsType.Add(new XMPPAccountsType() { id = 3, name = I18N._("other"), port = 5222, expandAdvancedSettings = true });
            
        }

        void XMPPEditAccountControl_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close and hiding instead keeps the window and its state alive for the
            // next ShowWindow call.
            e.Cancel = true; //to window shouldn't close
            Hide();
        }

        void XMPPEditAccountControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape hides the window like Cancel does, but unlike DoOnCancel it leaves
            // XMPPAccountError as it is.
            if (e.Key == Key.Escape)
            {
                CancelOperation();
                e.Handled = true;
            }
        }

        /// <summary>
        /// A temporal copy of current edited XMPP account, copied back into XMMPAccount on OK.
        /// </summary>
        public XMPPAccount copyXMPPAccount
        {
            get { return (XMPPAccount)GetValue(copyXMPPAccountProperty); }
            set { SetValue(copyXMPPAccountProperty, value); }
        }
        /// <summary>
        /// Edits go into this copy, so hiding the window without OK leaves the caller's account
        /// unchanged.
        /// </summary>
        public static DependencyProperty copyXMPPAccountProperty =
            DependencyProperty.Register("copyXMPPAccount",
            typeof(XMPPAccount), typeof(XMPPEditAccountControl));



        /// <summary>
        /// Sets or gets visibility, of the dialog
        /// </summary>
        public bool Visible
        {
            get { return IsVisible; }
            set { Show(); } 
        }

        public void ShowWindow(bool dialogMode)
        {
            if (dialogMode)
                ShowDialog();
            else
                Show();

            // In dialog mode these calls run only after ShowDialog has returned.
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
        #region button control
        private void DoOnOk(object sender, RoutedEventArgs e)
        {
            // The checks are chained, so only the first failure is shown, in this order: username,
            // password, server, port, then host resolution.
            if (string.IsNullOrEmpty(PART_name.Text.Trim()))
                XMPPAccountError = Galrolia.Localization.I18N._("You have to enter username");  //@_("You have to enter username")
            else 
                if (string.IsNullOrEmpty(PART_Password.Password.Trim())) 
                    XMPPAccountError = Galrolia.Localization.I18N._("You have to enter password"); //@_("You have to enter password")
            else 
                if (string.IsNullOrEmpty(PART_Server.Text.Trim()))
                    XMPPAccountError = Galrolia.Localization.I18N._("You have to enter server name");  //@_("You have to enter server name")
            else
            {
                int port;
                // The port must parse and lie between 1 and 65535. For example, "70000" parses but
                // is rejected, and "abc" fails to parse.
                if (!int.TryParse(PART_Port.Text, out port ) || port < 1 || port>65535)
                    XMPPAccountError = Galrolia.Localization.I18N._("You have to enter valid port number");  //@_("You have to enter valid port number")
                else
                {
                    // try resolving server name 
                    Address serv = new Address(PART_Server.Text, port);
                    try
                    {
                        // Any exception from resolving is swallowed. A failed lookup is detected
                        // in the next step by a missing IP or Endpoint.
                        serv.Resolve();
                    }
                    catch
                    {
                    }
                    if (null == serv || null == serv.IP || null == serv.Endpoint)
                        XMPPAccountError = Galrolia.Localization.I18N._("You have entered bad host");  //@_("You have entered bad host");
                    else
                    {
                        XMPPAccountError = "";

                        // The text fields are trimmed when written back, the password included.
                        // The port comes from the parsed text box, not from copyXMPPAccount.Port.
                        XMPPAccount.UserName = copyXMPPAccount.UserName.Trim();
                        XMPPAccount.Password = copyXMPPAccount.Password.Trim();
                        XMPPAccount.Server = copyXMPPAccount.Server.Trim();
                        XMPPAccount.IsDefault = copyXMPPAccount.IsDefault;
                        XMPPAccount.Port = port;
                        XMPPAccount.IsActive = copyXMPPAccount.IsActive;

                        // The event carries the copy, and by this point the original account has
                        // already been updated.
                        OnResult(sender, new DataEventArgs<XMPPAccount>(copyXMPPAccount));

                        CancelOperation();
                        e.Handled = true;
                    }
                }
            }
        }

        private void DoOnCancel(object sender, RoutedEventArgs e)
        {
            XMPPAccountError = "";
            CancelOperation();
        }


        private void CancelOperation()
        {
            Hide();
        }
        #endregion
        #region business logic
        public void Edit(string Title, XMPPAccount Konto)
        {
            // The account is kept by reference so that DoOnOk can write into it later. The copy
            // below is what the dialog edits.
            XMPPAccount = Konto;
            copyXMPPAccount = new XMPPAccount() { 
                Id = Konto.Id,
                IsDefault= Konto.IsDefault, 
                IsActive = Konto.IsActive, 
                Password = Konto.Password, 
                Port = Konto.Port, 
                Server = Konto.Server, 
                UserName = Konto.UserName 
            };
            // This shows the account's stored port. The new-account branch below sets it again
            // after replacing the port.
            PART_Port.Text = copyXMPPAccount.Port.ToString();
            
           

            try
            {
                // An account with an Id is treated as existing, and one without an Id as new.
                if (XMPPAccount.Id.HasValue)
                {
                    if (null != XMPPAccount.Server)
                    {
                        // we have server, which is preconfigured in our server list
                        XMPPAccountsType selectedType = xmppAccountsType.Where(p => !String.IsNullOrEmpty(p.server) && p.server.ToUpper().Equals(XMPPAccount.Server.ToUpper())).FirstOrDefault();
                        if (selectedType != null)
                        {
                            CBServer.SelectedValue = selectedType;
                            if (selectedType.expandAdvancedSettings)
                                EXAdvancedSettings.IsExpanded = true;
                            else
                                EXAdvancedSettings.IsExpanded = false;
                        }
                        else // we selected custom
                        {
                            CBServer.SelectedValue = xmppAccountsType.Last();
                            // This puts the account's own server and port back into the copy, in
                            // case CBServer_SelectionChanged has run for this selection and left
                            // the custom entry's blank server and 5222 there.
                            copyXMPPAccount.Server = Konto.Server;
                            copyXMPPAccount.Port = Konto.Port;
                            EXAdvancedSettings.IsExpanded = true;
                        }
                    }
                    else
                    {
                        // we selected custom
                        CBServer.SelectedValue = xmppAccountsType.Last();
                        EXAdvancedSettings.IsExpanded = true;
                    }
                }
                else
                {
                    EXAdvancedSettings.IsExpanded = false;
                    CBServer.SelectedValue = xmppAccountsType.First();
                    // A new account starts on the first preset. If that preset had no port, 5222
                    // would be used.
                    copyXMPPAccount.Server = xmppAccountsType.First().server;
                    copyXMPPAccount.Port = xmppAccountsType.First().port ?? 5222;
                    PART_Port.Text = copyXMPPAccount.Port.ToString();
                }
            }
            catch { }
            
        }
        #endregion 

        private void CBServer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only newly added items matter here. A selection cleared to nothing changes nothing.
            if (null != e.AddedItems && e.AddedItems.Count>0)
            {
                if (e.AddedItems[0] is XMPPAccountsType)
                {
                    XMPPAccountsType selectedType = e.AddedItems[0] as XMPPAccountsType;
                    copyXMPPAccount.Server = selectedType.server;
                    // This reads port.Value directly, so a preset without a port would throw.
                    // Every preset built in the constructor sets one.
                    copyXMPPAccount.Port = selectedType.port.Value;
                    if (selectedType.expandAdvancedSettings)
                    {
                        EXAdvancedSettings.IsExpanded = true;
                        // The custom preset blanks the server and expands the advanced section, so
                        // the user must type the server before OK passes.
                        copyXMPPAccount.Server = "";
                    }
                }
            }
        }


        #region IXMPPEditAccountControl Members

        /// <summary>
        /// Raised only from DoOnOk after a successful save, with the edited copy as data.
        /// </summary>
        public event EventHandler<DataEventArgs<XMPPAccount>> OnResult;

        #endregion
    }
}
