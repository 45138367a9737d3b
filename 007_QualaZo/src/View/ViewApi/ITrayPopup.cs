/*
 * Declares the tray popup, which is at once a window, the SMS and history popup contracts, and an
 * embeddable control. The holder notifies it of phone state changes, shows balloons with a timeout
 * and sets inactivity values. For each of Fwd, FwdAll, FwdOnBusy, FwdNoAnswer and Dnd there is a
 * Timer and a Time property. The popup reports menu clicks, status changes, tray clicks and
 * per-service activation switches as Boolean events. DisposeIcon is a separate call, apart from
 * the window members.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.ViewApi.PhoneCTI;

namespace QualaZo.View.ViewApi
{
    public interface ITrayPopup : IWindow, ISmsPopupControl, IHistoryPopupControl, IWPFControl
    {
        void DoOnPhoneStateChange();
        void ShowTrayBalloon(String title, String text, int timeout);
        Int32 FwdInactivityTimer { get; set; }
        Int32 FwdAllInactivityTimer { get; set; }
        Int32 FwdOnBusyInactivityTimer { get; set; }
        Int32 FwdNoAnswerInactivityTimer { get; set; }
        Int32 DndInactivityTimer { get; set; }
        Int32 FwdInactivityTime { get; set; }
        Int32 FwdAllInactivityTime { get; set; }
        Int32 FwdOnBusyInactivityTime { get; set; }
        Int32 FwdNoAnswerInactivityTime { get; set; }
        Int32 DndInactivityTime { get; set; }
        Boolean IsDisplayWndVisible { get; set; }
        Boolean IsMainWindowVisible { get; set; }
        /// <summary>
        /// Read and set together with the visibility flags above.
        /// </summary>
        ETrayNotificationType NotificationType { get; set; }

        event EventHandler<DataEventArgs<String>> OnMenuItemClick;
        event EventHandler<DataEventMultiArgs<String, String>> OnChangeBRBStatus;
        event EventHandler<DataEventArgs<Boolean>> OnDNDactivate;
        event EventHandler<DataEventArgs<Boolean>> OnFWDactivate;
        event EventHandler<DataEventArgs<Boolean>> OnFwdAllactivate;
        event EventHandler<DataEventArgs<Boolean>> OnFwdOnBusyactivate;
        event EventHandler<DataEventArgs<Boolean>> OnFwdNoAnsweractivate;
        event EventHandler<DataEventArgs<Boolean>> OnTrayClick;
        void DisposeIcon();
    }
}
