/*
 * Declares the crash window: it is shown with an exception and a report-mode flag, exposes
 * read-only message, error and optional e-mail texts, and raises a flagged e-mail request.
 */
using System;
using System.Windows;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.View.ViewApi
{
    public interface ICrashWindow : IWindow
    {
        String Message { get; }
        String ErrorMessageText { get; }
        String OptionalEmail { get; }

        void ShowWindow(Boolean isDialog, Exception error, bool isReportMode);

        event EventHandler<DataEventArgs<bool>> OnSendEmailRequest;
    }
}
