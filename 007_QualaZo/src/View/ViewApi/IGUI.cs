/*
 * Declares the root of the view layer, with one accessor per window or control, each returning a
 * view-side interface. It also inherits the dialog accessors of IGUIDialog and the contact editing
 * members of IGUIEditContact. GetSplashScreen and GetAboutScreen both return ISplashScreen, so one
 * contract serves both screens. GetLogWindow and GetLogCtip2Window likewise share ILogMonitor.
 * GetLinesUC is declared here and on ILinesWindow, so the lines control can be reached either way.
 */
using QualaZo.View.ViewApi.ActionTab;
using QualaZo.View.ViewApi.PhoneCTI;
using QualaZo.View.ViewApi.ServicesConfigControls;
using QualaZo.QualaZo_II.Mail;

namespace QualaZo.View.ViewApi
{
    // GUI root interface
    public interface IGUI : IGUIDialog, IGUIEditContact
    {
        ITrayPopup GetTrayPopupControl();

        ISplashScreen GetSplashScreen();

        ISplashScreen GetAboutScreen();

        IDisplay GetPhoneCallDisplay();

        IEditContactControl GetEditContactControl();

        IEditPasswordControl GetEditPasswordControl();

        IEditGroupControl GetEditGroupControl();

        IXMPPEditAccountControl GetXMPPEditAccountControl();

        IXMPPSubscribeAccountControl GetXMPPSubscribeAccountControl();

        ILogMonitor GetLogWindow();

        ILogMonitor GetLogCtip2Window();

        IAppWindow GetCTIWindow();

        IAppSettings GetFormAppSettings();

        INotificationsWindow GetNotificationsWindow();

        IActionTabControl GetActionTab();

        IServicesPanelControl GetServicesPanelControl();

        IDisplayControl GetDisplayControl();

        IFunctionTabControl GetFunctionTab();

        IStateControl GetStateControl();

        IMultiControl GetMultiControl();

        ICallControl GetCallControl();

        ILinesWindow GetLinesWindow();

        ILinesControl GetLinesUC();

        IBrowserControl GetBrowserControl();

        IRecordPlaybackWindow GetRecordPlaybackWindow();

        IMultimediaControl GetMultimediaControl();

        IAccConfigControl GetAccConfigControl();

        ILockConfigControl GetLockConfigControl();

        IFwdConfigControl GetFwdConfigControl();

        ICrashWindow GetCrashWindow();

        /// <summary>
        /// Returns an IMailSenderObserver from the mail namespace, not an IWindow.
        /// </summary>
        IMailSenderObserver GetMailProgressWindow();

        IDisplayWindow GetDisplayWindow();
    }
}
