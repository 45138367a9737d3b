/*
 * Decides, as a bool for a multi-binding, whether a call may be rejected: the first value is
 * tested as a subscriber state only when the second value is non-empty, and a third value of
 * RELEASE cancels a true result.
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
    internal class CanRejectThePeldavexCallConverter :
        IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {
            string state1 = values[0] != null ? values[0].ToString() : string.Empty;
            string state2 = values.Count() > 1 ? values[1] != null ? values[1].ToString() : string.Empty : string.Empty;
            string callState_p1 = values.Count() > 2 ? values[2] != null ? values[2].ToString() : string.Empty : string.Empty;

            bool b = false;
            // The second value only gates the check; it is then replaced by the first, so its own
            // content is never compared.
            if (!string.IsNullOrEmpty(state2))
            {
                state2 = state1;

                // No parameter accepts BUSY, CALL or RING, while any parameter accepts CALL only.
                if (parameter == null)
                    b = ((state2 == ESubscriberState.BUSY.ToString()) ||
                                    (state2 == ESubscriberState.CALL.ToString()) ||
                                    (state2 == ESubscriberState.RING.ToString()));
                else
                    b = ((state2 == ESubscriberState.CALL.ToString()));

                // Example: (CALL, x, RELEASE) gives false, while an empty or missing third value
                // keeps true.
                if (b && !string.IsNullOrEmpty(callState_p1))
                    b = callState_p1 != ECallState.RELEASE.ToString(); ;
            }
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
