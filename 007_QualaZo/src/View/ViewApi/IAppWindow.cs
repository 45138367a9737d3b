/*
 * Declares the main application window, extending IMainWindow and IWindow. It raises parameterless
 * events for user actions and a few typed ones: a bool for creating a conference and strings for
 * starting one or synchronizing contacts. Callers build the window by passing child controls to
 * the Link methods, then drive it through calls for help text, visibility, settings changes, the
 * app user and closing.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;

namespace QualaZo.View.ViewApi
{
    public interface IAppWindow : IMainWindow, IWindow
    {
        event EventHandler OnShowSettings;
        event EventHandler OnGoToWeb;
        event EventHandler OnShowAboutWindow;
        event EventHandler OnUpdate;
        event EventHandler<DataEventArgs<bool>> OnCreateConference;
        event EventHandler OnSendReportClick;
        event EventHandler<DataEventArgs<string>> OnStartConference;
        event EventHandler<DataEventArgs<string>> OnSynchronizeContacts;
        event EventHandler OnAddContact;
        event EventHandler OnAddGroup;
        event EventHandler OnExpandGroup;
        event EventHandler OnShowBook;
        event EventHandler OnShowLines;
        event EventHandler OnKillWindow;
        event EventHandler OnRestoreWindow;

        #region properties
        bool GetWasActivated();
        #endregion

        #region methods
        void LinkStateControl(IWPFControl ctrl);
        void LinkFunctionTabControl( IWPFControl ctrl);
        void LinkDisplayControl(IWPFControl ctrl);
        void LinkActionTabControl(IWPFControl ctrl);
        void LinkServicesPanel(IWPFControl ctrl);
        void LinkMultiControl(IWPFControl ctrl);
        void LinkMultimediaControl(IWPFControl ctrl);
        void LinkLinesUC(LinesUC ctrl);

        void MultiVisibility( bool isVisible);
        void DoOnChangeSettings();
        /// <summary>
        /// KillWindow takes no argument, while CloseWindow receives the kill choice as a flag.
        /// </summary>
        void KillWindow();
        void CloseWindow(bool kill);

        void ShowHelp();

        void SetAppUser( AppUser appUser);
        AppUser GetAppUser();

        void ShowHideHelp(bool isShow, string text);

        void ShowMainWindow();
        #endregion
    }
}
