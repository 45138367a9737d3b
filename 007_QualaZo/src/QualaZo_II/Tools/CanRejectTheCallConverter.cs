/*
 * Decides, as a bool for a multi-binding, whether a call may be rejected. With one value, or with
 * an AppUser as the second value, the first value is tested as a subscriber state, or the user's
 * CallState is tested when a parameter is given, and auto-dial or held line connections cancel a
 * true result. Otherwise both the first and second values must read BUSY.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Globalization;
using SeldaRix.Data;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.QualaZo_II.Tools
{
    internal class CanRejectTheCallConverter :
        IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {
            string state1 = values[0] != null ? values[0].ToString() : string.Empty;
            string state2 = values.Count() > 1 ? values[1] != null ? values[1].ToString() : string.Empty : string.Empty;
            string callState_p1 = values.Count() > 2 ? values[2] != null ? values[2].ToString() : string.Empty : string.Empty;
            string callState_p2 = values.Count() > 3 ? values[3] != null ? values[3].ToString() : string.Empty : string.Empty;

            // Any second value that is not an AppUser gives null and leads to the two-state
            // branch.
            var user = values.Count() > 1 ? values[1] != null ? values[1] as AppUser : null : null;
            if ((values.Count() == 1) || (user != null))
                state2 = state1;

            bool b = false;

            // Example without a user: (BUSY, BUSY) gives true, while (BUSY, CALL) gives false.
            if ((values.Count() == 1) || (user != null))
            {
                // With any parameter, a single value without a user always gives false.
                if (parameter == null)
                    b = ((state2 == ESubscriberState.BUSY.ToString()) ||
                                (state2 == ESubscriberState.CALL.ToString()) ||
                                (state2 == ESubscriberState.RING.ToString()));
                else
                    b = user != null && user.CallState == ECallState.CONNECT.ToString();

                if (user != null && b)
                {
                    if ((user.AllLineConnections != null) && ( user.AllLineConnections.Any()))
                    {
                        try
                        {
                            // Auto-dial connections are checked first, then HOLD_ON ones; an
                            // exception keeps the value b had before the failing call.
                            b = !user.AllLineConnections.Any(c => c.AutoDial);
                            if (b == true) b = !user.AllLineConnections.Any(c => c.CallsState==ECallState.HOLD_ON.ToString());
                        }
                        catch { }
                    }
                }
            }
            else
                b = ((state2 == ESubscriberState.BUSY.ToString()) && (state1 == ESubscriberState.BUSY.ToString()));

            return b;

        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
