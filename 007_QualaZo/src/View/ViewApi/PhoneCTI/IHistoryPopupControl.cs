/*
 * Popup control with a start and stop pair, DoOnHistory and DoOnHistoryStop, plus a click event.
 */
using System;

namespace QualaZo.View.ViewApi.PhoneCTI
{
    public interface IHistoryPopupControl : IWPFControl, IUIControl
    {
        void DoOnHistory();
        void DoOnHistoryStop();

        event EventHandler OnHistoryTrayClick;
    }
}
