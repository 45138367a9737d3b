using SeldaRix.Data;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Value converter that sets transfer-button Visibility from an AppUser's call state. Without a
    /// parameter the button starts Visible and is hidden for qualifying calls. With any non-null
    /// parameter it starts Collapsed and is shown for qualifying calls, unless an auto-dial line
    /// routes to this user. Values other than AppUser get the default.
    /// </summary>
    class GotActiveCallForTransferConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility transferBtnVisibility = Visibility.Visible;
            if (parameter != null)
            {
                transferBtnVisibility = Visibility.Collapsed;
            }

            if (value != null && value is AppUser)
            {
                // && binds tighter than ||. So a call qualifies if it is an OUTGOING call in
                // CONNECT, NEW_CALL, ALERTING or PROCEEDING, or if it is in HOLD_ON in either
                // direction. An incoming HOLD_ON call qualifies, but an incoming CONNECT call does
                // not.
                if (((value as AppUser).CallState == ECallState.CONNECT.ToString()
                    || (value as AppUser).CallState == ECallState.NEW_CALL.ToString()
                    || (value as AppUser).CallState == ECallState.ALERTING.ToString()
                    || (value as AppUser).CallState == ECallState.PROCEEDING.ToString())
                    && (value as AppUser).CallDirection == "OUTGOING" || (value as AppUser).CallState == ECallState.HOLD_ON.ToString())
                {
                    if (parameter != null)
                    {
                        transferBtnVisibility = Visibility.Visible;
                        if ((value as AppUser).AllLineConnections != null && (value as AppUser).AllLineConnections.Any())
                            foreach (ChannelItem ci in (value as AppUser).AllLineConnections)
                            {
                                // A match is a connection carrying an IRoute whose Dst_Id equals
                                // this user's Id as a string, with AutoDial set. The first match
                                // hides the button.
                                if (ci.CarriedObject != null && ci.CarriedObject is IRoute && (ci.CarriedObject as IRoute).Dst_Id == (value as AppUser).Id.ToString() && ci.AutoDial)
                                {
                                    transferBtnVisibility = Visibility.Collapsed;
                                    break;
                                }

                            }
                    }
                    else
                    {
                        // Without a parameter, a qualifying call hides the button.
                        transferBtnVisibility = Visibility.Collapsed;
                    }
                }
            }
            return transferBtnVisibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
