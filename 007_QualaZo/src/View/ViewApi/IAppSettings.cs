/*
 * Declares the settings window, which also inherits INotificationsWindow. Callers load it through
 * AssignData and SetQualavikData, open it with ShowSettings, and handle its events for saving or
 * dropping changes, VOIP connection and echo tests, password actions, adding, removing and
 * configuring services, test ringing and XMPP accounts. ShowSettings returns a nullable bool, like
 * a WPF dialog result, and has two overloads, the second adding a hidetabs flag. The Dispatcher
 * property exposes a WPF Dispatcher, which runs queued work on the thread it belongs to.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.ModelApi.Services;
using PrivaTia.WPF.Tools;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.Model.SfxController;
using SeldaRix.Data;
using QualaZo.Controller.ViewController.Commands;
using System.Windows.Threading;
using QualaZo.QUALAVIK.Control;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.Controller.AppSettings;

namespace QualaZo.View.ViewApi
{
    public interface IAppSettings : INotificationsWindow
    {

        event EventHandler OnSettingsChangedEvent;
        event EventHandler OnVOIPConnectEvent;
        event EventHandler<DataEventArgs<bool>> OnVOIPTestEcho;
        event EventHandler<DataEventArgs<bool>> OnVOIPConnectClickEvent;
        event EventHandler OnNoSettingsChangeEvent;
        event EventHandler OnCancelLogging;
        event EventHandler OnDefaultSettings;
        event EventHandler OnChangePassword;
        event EventHandler<DataEventArgs<List<SpecialWindow>>> OnCloseSpecialWindowsRequest;
		event EventHandler OnGoToWebCTI;
        event EventHandler OnPasswordRemind;
        event EventHandler OnShowManualEvent;
        event EventHandler OnRunQualavikEvent;


        #region methods

        void SetQualavikData(USRv1 usrData);

        void AssignData(CfgCtip settings, CfgDatabase dbSettings);
        string GetPhoneNumber();

        void DefaultAllSettings();
        void ServiceAdded(Contact cb);
        void ServiceRemoved(Contact cb);

        bool? ShowSettings(bool dialogMode, SettingsType settingsType);
        bool? ShowSettings(bool dialogMode, SettingsType settingsType, bool hidetabs);
        /// <summary>
        /// Takes the message text along with a flag marking whether it is an error.
        /// </summary>
        void SetSIPError(string text, bool error);
        Dictionary<string, string> DictionariesList { get; set; }

        #endregion

		#region events


        /// <summary>
        /// Adding a service carries two values, the EServices kind and a Position, while the
        /// removal and configuration events and the ServiceAdded and ServiceRemoved calls pass a
        /// Contact instead.
        /// </summary>
        event EventHandler<DataEventMultiArgs<EServices, Position>> OnAddService;
        event EventHandler<DataEventArgs<Contact>> OnRemoveService;
        event EventHandler OnRefreshSettings;

        event EventHandler<DataEventArgs<Contact>> OnConfigureService;
        /// <summary>
        /// The payload is a nullable ERingType, so a null can be sent as well as a ring type.
        /// </summary>
        event EventHandler<DataEventArgs<ERingType?>> OnStartPlayTestRing;

        event EventHandler<DataEventArgs<float>> OnTestRingVolumeChange;
        event EventHandler<DataEventArgs<int>> OnShutdown;

        #region XMPP API Right side menu
        event EventHandler<DataEventArgs<XMPPAccount>> OnXMPPAccountEdit;
        event EventHandler<DataEventArgs<XMPPAccount>> OnXMPPAccountDelete;
        event EventHandler<DataEventArgs<XMPPAccount>> OnXMPPAccountLogin;
        event EventHandler<DataEventArgs<XMPPAccount>> OnXMPPAccountLogout;
        void RefreshXMPPAccounts();

        #endregion

        #region binding methods
        Dispatcher DispatcherObject { get; set; }
        #endregion
        #endregion
    }
}
