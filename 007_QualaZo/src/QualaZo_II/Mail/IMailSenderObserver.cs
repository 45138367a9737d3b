/*
 * Start, end and error callbacks for mail sending, plus an abort event.
 */
using System;

namespace QualaZo.QualaZo_II.Mail
{
    public interface IMailSenderObserver
    {
        void DoOnStart();
        void DoOnEnd();
        void DoOnError(string errorMsg);
        event EventHandler AbortSendEvent;
    }
}
